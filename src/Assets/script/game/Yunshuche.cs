/*
 * Slides the truck in from a fixed screen offset, then keeps it pinned to the screen point where
 * it started by recomputing its world position from the main camera every physics step. Aiming
 * starts in OnClickMe, which slows time and arms the shared combat timer in GameModel. While the
 * truck is aimed at, FixedUpdate fires at the player and drains that timer. The aim ends through
 * EndShoot when the timer runs out or resetShooterData is called, and EndShoot restores time and
 * camera state. Damage arrives through SetHP; at zero HP the truck scores, spawns its explosion
 * and gold, and the Remove coroutine later takes it out of LevelController's list and count.
 */
using System.Collections;
using UnityEngine;
using ObreFen;

/// <summary>
/// 运输车（敌方车辆）。由 LevelController 按距离生成并放进 m_nYunShuCheList。
/// 从屏幕右侧开进来后跟着镜头走；跳起时点中它进入瞄准（和土狼一样慢动作、作战计时），
/// 瞄准时它按 _shootTime 向主角发 "yunshucheBullet"；被打爆掉金币加分，作战时间用完扣分。
/// </summary>
public class Yunshuche : MonoBehaviour
{
    public enum YunshucheType
    {
        Small,
        Big,
    }

    public YunshucheType m_State;

    // 由 tabSmallYunShuChe / tabBigYunShuChe 赋值（没有的一项用预制体里的值）
    public int _addScore;
    public int _reduceScore;
    public int _addGoldCount;
    public float _HPMax;
    public float _overTime;     // 瞄准它的作战时间
    public float _shootTime;    // 瞄准时它开火的间隔

    public bool _isClicked;     // 玩家正在瞄准这辆车
    public bool _isDead;

    private float _HP;
    private float _countTime;
    /// <summary>
    /// Horizontal screen offset in pixels: it starts at 400 and shrinks by 10 per physics step, so
    /// the entry slide lasts 40 steps.
    /// </summary>
    private int _countX = 400;
    private Vector3 _initPos;
    private GameModel _gameModel;

    void Start()
    {
        _HP = _HPMax;
        _gameModel = Singleton<GameModel>.Instance;
        _initPos = Camera.main.WorldToScreenPoint(transform.position);
    }

    void FixedUpdate()
    {
        if (_gameModel.IsPuase || LevelController.Instance.m_nStopGame || _isDead)
        {
            return;
        }

        if (_countX > 0)
        {
            _countX -= 10;
        }
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(_initPos.x + _countX, _initPos.y, 0));
        transform.position = new Vector3(pos.x, pos.y, 0);

        // Firing and the timer only advance while Time.timeScale exactly equals the player's
        // slow-motion scale, so any other time scale freezes them.
        if (!_isClicked || Time.timeScale != EntityMgr.Instance.getPlayer()._time_ScaleTime)
        {
            return;
        }
        // Timers run at deltaTime × 100, so _shootTime and _overTime are in hundredths of a second
        // of scaled time; for example, _shootTime 150 fires every 1.5 scaled seconds.
        _countTime += Time.deltaTime * 100;
        if (_countTime >= _shootTime)
        {
            _countTime = 0;
            Shoot();
        }
        _gameModel.ComBatTime -= Time.deltaTime * 100;
        // The bar gets the remaining fraction: for example, 50 left of an _overTime of 200 gives
        // 0.25.
        GameObject.Find("UIPlay").GetComponent<UIPlay>().setReduceComBatTime(_gameModel.ComBatTime / _overTime);
        if (_gameModel.ComBatTime < 0)
        {
            AddScore(-_reduceScore);
            resetShooterData();
        }
    }

    // 玩家跳起时点中：开始瞄准
    public void OnClickMe()
    {
        if (_isDead)
        {
            return;
        }
        _isClicked = true;
        _countTime = 0;
        _gameModel.IsAttackState = true;
        _gameModel.ComBatTime = _overTime;
        CameraFollowTarget.Instance._isCanShoot = 1;
        Time.timeScale = EntityMgr.Instance.getPlayer()._time_ScaleTime;
        LevelController.Instance._playerCtr._shootStartObj.SetActive(true);
        GameObject.Find("UIPlay").GetComponent<UIPlay>().setReduceComBatTime(1);
    }

    // 玩家摔倒或作战时间到：取消瞄准
    public void resetShooterData()
    {
        // Only the truck being aimed at restores time scale and camera state, so calling this on
        // other trucks leaves the global aim alone.
        if (_isClicked)
        {
            _isClicked = false;
            EndShoot();
        }
    }

    private void EndShoot()
    {
        Time.timeScale = 1f;
        _gameModel.IsAttackState = false;
        CameraFollowTarget.Instance._isCanShoot = 0;
        LevelController.Instance._playerCtr._shootStartObj.SetActive(false);
    }

    private void Shoot()
    {
        GameObject obj = Singleton<ObjPool>.Instance.OnGetObj("TuLangButtle", "PlayerPrefab/");
        obj.name = "yunshucheBullet";
        obj.transform.position = transform.position;
        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.m_State = Bullet.ButtleType.Normal;
        bullet._endPos = LevelController.Instance._playerCtr.transform.position;
        bullet._moveSpeed = 500;
    }

    // kind / b：1,true 是火力支援和导弹，0,false 是主角和机甲的子弹；伤害都一样扣
    public void SetHP(int kind, float hurt, bool b)
    {
        if (_isDead)
        {
            return;
        }

        _HP -= hurt;
        if (_HP <= 0)
        {
            YunshucheDead();
        }
    }

    private void AddScore(int score)
    {
        LevelController.Instance._hitYunShuChe += score;
        GameObject.Find("UIPlay").GetComponent<UIPlay>().setReduceScore(score);
    }

    // 被击毁：爆炸、掉金币、加分；瞄准标记留到移出列表，火力支援据此退场
    private void YunshucheDead()
    {
        // Marked dead first so that further SetHP calls and FixedUpdate stop acting on this truck
        // during the removal delay.
        _isDead = true;
        if (_isClicked)
        {
            EndShoot();
        }
        AddScore(_addScore);
        SoundMgr.Instance.SoundPlay("monster_dead");

        GameObject boom = Singleton<ObjPool>.Instance.OnGetObj("yunshuDead_boom", "PlayerPrefab/");
        boom.transform.position = transform.position;
        for (int i = 0; i < _addGoldCount; i++)
        {
            GameObject gold = Singleton<ObjPool>.Instance.OnGetObj("gold", "MapPrefab/");
            gold.name = "gold";
            gold.transform.position = transform.position;
        }
        StartCoroutine(Remove());
    }

    IEnumerator Remove()
    {
        yield return new WaitForSeconds(0.5f);
        LevelController level = LevelController.Instance;
        level.m_nYunShuCheList.Remove(gameObject);
        if (m_State == YunshucheType.Small)
        {
            level._smallYunshucheCount--;
        }
        else
        {
            level._bigYunshucheCount--;
        }
        Destroy(gameObject);
    }
}
