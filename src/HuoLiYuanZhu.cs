/*
 * A support gunner that slides in from the left edge and repeatedly plays an attack animation.
 * That animation's 'attack' event fires pooled bullets at the selected Yunshuche or at TuLang.
 * Afterwards the gunner slides back out and destroys itself. Its position is kept in screen pixels
 * through _countX and converted to world space every physics step. The static Instance points at
 * the live object from Awake until destruction.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using ObreFen;

public class HuoLiYuanZhu : MonoBehaviour
{

    public SkeletonAnimation _skObj; // 动画对象
    [HideInInspector]
    public bool _isShow = true; // 显示 或 退出
    public Vector3 _initPos; // 初始位置
    /// <summary>
    /// Pixel offset added to _initPos.x; it grows to 300 while shown and shrinks while leaving.
    /// </summary>
    public int _countX = 0;

    private float _attackHz = 0.6f; // 攻击频率
    private float _attackTime = 0f; // 攻击时间
    GameObject _shooterObj; // 发射点

    // 游戏模式 model
    private GameModel _gameModel;
    private PlayerController _playerCtr;

    static HuoLiYuanZhu m_Instance = null;

    public static HuoLiYuanZhu Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        if (m_Instance != null)
        {
            m_Instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        _playerCtr = GlobalConsts.GetController();

        _gameModel = Singleton<GameModel>.Instance;
        _shooterObj = this.transform.Find("ShooterPos").gameObject;
        _skObj.state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skObj_state_Complete); // 特效动画播放结束回调
        _skObj.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(_skObj_state_Event); // 特效动画回调

        // Start point in pixels, scaled from a 1136 by 640 layout: on a 2272 by 1280 screen it is
        // (-400, 760), left of the screen.
        _initPos = new Vector3(-200f * (Screen.width / 1136.0f), 380f * (Screen.height / 640.0f), 0);
        _countX = 0;
    }


    /// <summary>
    /// 攻击
    /// </summary>
    void _skWeapon_AttackPlay()
    {
        _skObj.skeleton.SetSlotsToSetupPose(); // 动画 初始化 (spWeapon 异步加载)
        _skObj.state.ClearTracks();

        _skObj.state.SetAnimation(0, "attack", false);

        // The attack plays at five times speed; the completion handler restores speed 1.
        _skObj.state.TimeScale = 5;
    }

    void _skObj_state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack") // 发射子弹
        {
            if (_isShow) // 火力源主屏幕 存在
            {
                addButtle(); // 创建子弹
            }
        }
    }

    /// <summary>
    /// Any track-0 completion, including the attack, returns to a looping idle, so each attack
    /// plays once.
    /// </summary>
    void _skObj_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 0)
        {
            _skObj.skeleton.SetSlotsToSetupPose(); // 动画 初始化 (spWeapon 异步加载)
            _skObj.state.ClearTracks();

            _skObj.state.SetAnimation(0, "idle", true);

            _skObj.state.TimeScale = 1;
        }
    }

    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        // The position is computed before _countX changes below, so the movement lags the counter
        // by one step.
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(_initPos.x + _countX, _initPos.y, _initPos.z));
        // 本地坐标
        transform.localPosition = new Vector3(pos.x, pos.y, _initPos.z);

        if (_isShow) // 火力源主屏幕 存在
        {
            // Sliding in at +20 per step passes 300 on the 16th step and is clamped there; the
            // attack timer only runs after that.
            _countX += 20;
            if (_countX > 300)
            {
                _countX = 300;
                // Time is scaled by 100 before the comparison with _attackHz, and the timer is
                // zeroed on each attack.
                _attackTime += (Time.deltaTime * 100);
                if (_attackTime >= _attackHz) // 判断 是否 到达 攻击频率限制
                {
                    _attackTime = 0;
                    _skWeapon_AttackPlay();

                }
            }

            bool isYunshucheClicked = false;
            // A clicked Yunshuche keeps the gunner on screen until that Yunshuche is dead. Only
            // when none is clicked do TuLang's back flag or a falling player send the gunner away.
            foreach (GameObject yunshu in LevelController.Instance.m_nYunShuCheList)
            {
                if (yunshu.GetComponent<Yunshuche>()._isClicked)
                {
                    if (yunshu.GetComponent<Yunshuche>()._isDead)
                    {
                        _isShow = false;
                    }
                    isYunshucheClicked = true;
                }
            }
            if (!isYunshucheClicked)
            {
                if (TuLang.Instance._huoLiYuanZhuBack || _playerCtr._state == PlayerState.PlayerState_Fall)
                {
                    _isShow = false;
                }
            }

        }
        else
        {
            // Sliding out from 300 at -40 per step drops below -100 on the 11th step.
            _countX -= 40;
            if (_countX < -100)
            {
                // Destroy takes effect at the end of the frame, so the flag below is still
                // cleared.
                Destroy(gameObject);
                _gameModel.IsHaveSupport = false; // 火力源 标识
            }
        }
    }

    #region 增加子弹

    private void addButtle()
    {
        GameObject bulletObj = Singleton<ObjPool>.Instance.OnGetObj("bullet_yuanzhu", "PlayerPrefab/");
        bulletObj.name = "bullet_yuanzhu";
        bulletObj.transform.position = new Vector3(_shooterObj.transform.position.x + 2.0f, _shooterObj.transform.position.y, _shooterObj.transform.position.z);

        Bullet bullet = bulletObj.GetComponent<Bullet>();
        bullet.m_State = Bullet.ButtleType.Normal;
        bullet._moveSpeed = 6000;

        // 遍历 运输车 添加子弹后 找到运输车 终点重新赋值
        bool isYunshucheClicked = false;
        foreach (GameObject yunshu in LevelController.Instance.m_nYunShuCheList)
        {
            if (yunshu.GetComponent<Yunshuche>()._isClicked)
            {
                // Each clicked Yunshuche overwrites the target, so the last clicked one in list
                // order wins. The position is read once, when the bullet is fired.
                bullet._endPos = yunshu.gameObject.transform.position;
                isYunshucheClicked = true;
            }
        }
        if (!isYunshucheClicked)
        {
            bullet._endPos = TuLang.Instance.gameObject.transform.position;
        }



    }

    #endregion
}
