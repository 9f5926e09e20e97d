/*
 * Runs a 2D runner character in Unity that can switch between a role body and a mecha body, each a
 * pooled Spine skeleton parented under this object. Start reads the player's chosen role, mecha
 * and board IDs, derives speeds, timers and bonuses from JSON config rows, spawns the prefabs and
 * then pushes the body right. Each FixedUpdate then runs bullet refill, a ground raycast, the prop
 * timer, airborne spin scoring, speed control, gravity, the boost countdown and the mecha
 * countdown, in that order. Animation changes go through onPlayerState, which routes to
 * onRoleState or onMechaState by _bMecha and sets _state. Spine Complete and Event callbacks,
 * keyed by track index, move the state on from there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObreFen;
using Spine.Unity;
using Spine;
using LitJson;
/// <summary>
/// 主角控制脚本--流程：初始化数据然后初始化对象
/// </summary>
public class PlayerController : EventNode
{
    /// <summary>
    /// Base horizontal speed. initData derives the role and mecha speeds from it, and _playerSpeedX
    /// starts from it until initData overwrites it.
    /// </summary>
    public const float _xConstSpeed = 35.0f;
    public const float _yConstSpeed = 12.0f;

    /// <summary>
    /// Compared with _weaponCount, which grows by deltaTime × 100. With a 0.02 s physics step that
    /// is +2 per step, so one step of attack state is enough to clear this threshold.
    /// </summary>
    private float _weaponCD = 0.1f;
    /// <summary>
    /// Current target horizontal speed. initData, onCallMecha and SpeedLogic overwrite it.
    /// SpeedLogic pushes toward it and caps at it times _ReduceSpeedScalse.
    /// </summary>
    public float _playerSpeedX = _xConstSpeed;
    public float _playerSpeedY = _yConstSpeed;
    [HideInInspector]
    public float _ReduceSpeedScalse = 1.0f;
    /// <summary>
    /// Seconds genSuiLogic waits after a spin boost starts before setting the camera's _isCanShoot
    /// back to 0.
    /// </summary>
    public float _huiGuiTime = 2.0f;
    /// <summary>
    /// Set true as the summon animation starts. It is set false only when the reverse animation's
    /// track 1 completes, so it stays true during the whole transform-back animation.
    /// </summary>
    private bool _bMecha;//是否是机甲状态

    /// <summary>
    /// Built in initFsm with Run, Fall and Jump states. The Run, Fall and Jump methods it
    /// references are also called directly by onRoleState and onMechaState.
    /// </summary>
    protected FSM _fsm;
    /// <summary>
    /// Motion state read by SpeedLogic, RotationLogic, GroundParticle and the coroutines. It is
    /// written in initData, in onRoleState and onMechaState, and in the role and mecha Complete
    /// callbacks.
    /// </summary>
    public PlayerState _state;

    /// <summary>
    /// Refreshed from isGrounded at the start of each FixedUpdate, before the other per-step logic
    /// reads it.
    /// </summary>
    public bool _isGround;//是否落在地上
    /// <summary>
    /// Role speeds after the role and board bonuses from initData. onCallMecha restores
    /// _playerSpeedX/Y from these when leaving mecha form.
    /// </summary>
    public float _xRoleSpeed;//人物的默认水平移动速度
    public float _yRoleSpeed;//人物的默认竖直跳跃速度

    /// <summary>
    /// Replaced in initObj by a pooled instance chosen from the roleInfo row for _roleId.
    /// </summary>
    public GameObject _roleObj;//人物预制体对象
    public SkeletonAnimation _skRole;//动画器


    /// <summary>
    /// Cast from the player's saved choices and used as row indexes into the JSON config tables.
    /// </summary>
    private RoleType _roleId;
    private MechaType _mechaId;
    private float _xMechaSpeed;//机甲的水平移动速度
    private float _yMechaSpeed;//机甲的竖直跳跃速度
    /// <summary>
    /// Mecha duration in seconds: the config value plus the mecha level.
    /// </summary>
    private float _mechaTime;
    /// <summary>
    /// Elapsed mecha time. -1 marks an expired run, so FixedUpdate calls onCallMecha(false) only
    /// once.
    /// </summary>
    public float _countMechaTime;
    /// <summary>
    /// Score and gold bonuses for mecha form, set per mecha type in initData. getScoreOdds exposes
    /// the score value only while _bMecha is true.
    /// </summary>
    public int _mechaScoreOdds;
    public int _mechaGoldOdds;
    public int _mechaGoldNum;

    public GameObject _mechaObj;//机甲预制体对象
    public SkeletonAnimation _skMecha;//动画器

    //拖尾动画
    public GameObject[] _trailRenderers;
    public GameObject _trailRenderer;
    public GameObject[] _groundParticles;
    public GameObject _groundParticle;//踩地光效
    /// <summary>
    /// Layer masks for the raycasts in isGrounded (ground) and hinderAddition (obstacles).
    /// </summary>
    public LayerMask _groundLayer;//地面层
    public LayerMask _hinderLayer;//障碍物层

    public SkeletonAnimation _skChongci1;//冲刺特效1
    public SkeletonAnimation _skChongci2;//冲刺特效2
    public SkeletonAnimation _skfangyu2;//防御特效
    public SkeletonAnimation _skfangyu1;//防御特效
    public SkeletonAnimation _skZhaozi;//皮肤罩子
    public SkeletonAnimation _skProp;//技能特效
    public SkeletonAnimation _skPaqi;//爬起
    public SkeletonAnimation _skCall;//召唤机甲
    public SkeletonAnimation _skFire;//小火

    /// <summary>
    /// _fireType marks the flame effect as running. _fireTime counts up from onCallFire until
    /// FixedUpdate turns the flame off past 2.6 s.
    /// </summary>
    private bool _fireType;
    private float _fireTime;

    private SkeletonAnimation _skWeapon;//武器特效
    /// <summary>
    /// Stored by _skWeapon_AttackPlay and used only when the weapon animation raises its "attack"
    /// event, so the bullet spawns on that frame rather than at the click.
    /// </summary>
    private Vector3 _endShootPos;//子弹击打的位置
    /// <summary>
    /// Weapon cooldown counter. It is zeroed on each shot and advances only while
    /// GameModel.IsAttackState is true.
    /// </summary>
    private float _weaponCount;//CD计时
    public GameObject _kongzhongtuowei;//子弹击打在空中的点
    /// <summary>
    /// Child transforms of this object used as the two downward ray origins in isGrounded.
    /// </summary>
    private Transform _coll1;//空中的判定点1
    private Transform _coll2;//空中的判定点2
    [HideInInspector]
    public GameObject _shootStartObj;
    private int _playerHp;

    /// <summary>
    /// Gravity scales applied each step by GravityLogic: _maxGravity while grounded, _minGravity
    /// while airborne.
    /// </summary>
    public float _maxGravity;
    public float _minGravity;
    public float _jumpAddSpeed;
    public BoardType _boardId;
    private GameObject _skinEffect;

    /// <summary>
    /// Remaining seconds of the active prop skill. setPropSkill loads it from config, and
    /// propSkillLogic counts it down.
    /// </summary>
    public float _countPropTime;

    /// <summary>
    /// Extra horizontal speed from props, added to the role speed in SpeedLogic. Dash and jiasu set
    /// it to 10.5, chizhi to -3.5, and cancelPropSkill sets it to 0.
    /// </summary>
    public float _propSpeedx;

    /// <summary>
    /// Gate for obstacle gold. It is cleared when a reward is scheduled and reopened 0.1 s later by
    /// addGoldByHinder, which limits awards to one per 0.1 s.
    /// </summary>
    private bool _isHinderAddition;//是否能获得障碍物加成
    private int _hinderAdditionNum;//加成的数值

    public bool _isRotateState;//是否处于加速状态
    /// <summary>
    /// Each entry is {sortid, row index into the task config}, rebuilt by initAchievementTeskData.
    /// </summary>
    public List<int[]> _TeskDataList = new List<int[]>();

    /// <summary>
    /// Boost length in seconds. _countRotateTime can start negative, which extends the boost by one
    /// second per extra turn.
    /// </summary>
    private float _rotateTime;
    private float _countRotateTime;
    /// <summary>
    /// Extra horizontal speed while the spin boost is on. Its base is 24.5, and some boards raise
    /// it.
    /// </summary>
    public float _rotateSpeedx;

    /// <summary>
    /// Degrees turned per physics step while the input is held in the air. It ramps by 0.15 per
    /// step until it passes 10.
    /// </summary>
    private float m_nGroundSkyAddRotation;//在空中的旋转角度
    private float _rotationNum;//人物旋转的角度
    /// <summary>
    /// Degrees accumulated during one airtime. It is snapped to whole turns and divided by 360 to
    /// give the turn count that earns a boost.
    /// </summary>
    private float _rotationAngles;

    [HideInInspector]
    public int _bulletCount;//子弹数量
    [HideInInspector]
    public int _bulletMaxCount;//子弹最大携带数量
    private float _maxHeight;//冲刺按键的可点击高度

    /// <summary>
    /// Refill progress in seconds. Bullets refill once it reaches _addBulletTime, and
    /// initBulletCount resets it to 0.
    /// </summary>
    private float _addBulletCount;//子弹积累
    private float _addBulletTime = 1.0f;//子弹积累所需时间

    private UIPlay _uiPlay;
    private GameModel _gameModel;

    /// <summary>
    /// initData must run before initObj, because initObj indexes the config tables with the IDs
    /// that initData reads.
    /// </summary>
    void Start()
    {
        initData();//数据初始化
        initObj();//对象初始化
        initFsm();

        _mechaObj.SetActive(false);//机甲隐藏
        _roleObj.SetActive(true);//人物显示
        _bMecha = false; //是否是机甲

        _skRole.state.SetAnimation(0, "huaxing", true);

        // The initial shove is ten times the target speed, for example 35 × 10 = 350 force units
        // to the right.
        GetComponent<Rigidbody2D>().AddForce(Vector2.right * _playerSpeedX * 10);//水平的力
        initAchievementTeskData();
    }

    /// <summary>
    /// Walks every task config row and keeps {sortid, index} when the row's type-specific
    /// requirement matches the hero, map or mecha in use. Config IDs are one-based, so they are
    /// compared with the used ID + 1: hero 0 matches needhero 1.
    /// </summary>
    public void initAchievementTeskData()
    {
        _gameModel.UsedHeroID = Singleton<EntityMgr>.Instance.getPlayer().GetUsedRoleID();
        _gameModel.UsedMechaID = Singleton<EntityMgr>.Instance.getPlayer().GetUsedMechaID();
        _gameModel.UsedMapID = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID();
        // Cleared first so that calling this again does not duplicate entries.
        _TeskDataList.Clear();
        JsonData jsonData = JsonConfigManager.Instance.tabAchievementTesk();
        for (int i = 0; i < jsonData.Count; i++)//第一层：检验任务类型和英雄或地图或机甲
        {
            string teskType = jsonData[i]["type"].ToString();

            // int.Parse throws FormatException if the type field is not an integer.
            int type = int.Parse(teskType);
            // These task types depend only on the hero.
            if ( (type == 0 || type == 2 || type == 3 || type == 4 || type == 5 ||type == 15 || type == 17 ||
                type == 19 || type== 20 || type == 21 || type == 22))
            {
                int needHero = int.Parse(jsonData[i]["needhero"].ToString());
                if (needHero == _gameModel.UsedHeroID + 1)
                {
                    int sortId = int.Parse(jsonData[i]["sortid"].ToString());
                    int[] findIndex = new int[] { sortId, i };
                    _TeskDataList.Add(findIndex);
                }
            }
            else if (type == 1)
            {
                // Type 1 depends only on the map.
                int needMap = int.Parse(jsonData[i]["needmap"].ToString());
                if (needMap == _gameModel.UsedMapID + 1)
                {
                    int sortId = int.Parse(jsonData[i]["sortid"].ToString());
                    int[] findIndex = new int[] { sortId, i };
                    _TeskDataList.Add(findIndex);
                }
            }
            else if (type == 6 || type == 16 || type == 18 )
            {
                // Types 6, 16 and 18 depend only on the mecha.
                int needMecha = int.Parse(jsonData[i]["needmecha"].ToString());
                if (needMecha == _gameModel.UsedMechaID + 1)
                {
                    int sortId = int.Parse(jsonData[i]["sortid"].ToString());
                    int[] findIndex = new int[] { sortId, i };
                    _TeskDataList.Add(findIndex);
                }
            }
            else if (type == 7)
            {
                // Type 7 requires both the hero and the map to match.
                int needHero = int.Parse(jsonData[i]["needhero"].ToString());
                int needMap = int.Parse(jsonData[i]["needmap"].ToString());
                if (needHero == _gameModel.UsedHeroID + 1 && needMap == _gameModel.UsedMapID + 1)
                {
                    int sortId = int.Parse(jsonData[i]["sortid"].ToString());
                    int[] findIndex = new int[] { sortId, i };
                    _TeskDataList.Add(findIndex);
                }
            }
            else if (type == 8)
            {
                // Type 8 requires both the mecha and the map to match.
                int needMecha = int.Parse(jsonData[i]["needmecha"].ToString());
                int needMap = int.Parse(jsonData[i]["needmap"].ToString());
                if (needMecha == _gameModel.UsedMechaID + 1 && needMap == _gameModel.UsedMapID + 1)
                {
                    int sortId = int.Parse(jsonData[i]["sortid"].ToString());
                    int[] findIndex = new int[] { sortId, i };
                    _TeskDataList.Add(findIndex);
                }
            }
            else if (type >= 9 && type <= 14)
            {
                // Types 9 to 14 are kept with no requirement. Any type not named in this chain is
                // skipped.
                int sortId = int.Parse(jsonData[i]["sortid"].ToString());

                int[] findIndex = new int[] { sortId, i };
                _TeskDataList.Add(findIndex);
            }
        }
    }

    /// <summary>
    /// Undoes Die. It plays "xiaoshi" on the shield's track 2, and when that track completes,
    /// _skZhaozi_state_Complete hides the shield, frees the body, pushes it right and grants Dash.
    /// </summary>
    public void onRevive()
    {
        _skZhaozi.state.ClearTracks();
        // Removing the handler before adding it keeps a single subscription when revive runs more
        // than once.
        _skZhaozi.state.Complete -= _skZhaozi_state_Complete;
        _skZhaozi.state.Complete += _skZhaozi_state_Complete;
        SoundMgr.Instance.SoundPlay("role_getAlive", false);
        _skZhaozi.state.SetAnimation(2, "xiaoshi", false);
        // Physics resumes now, before the track 2 completion handler runs.
        GetComponent<Rigidbody2D>().simulated = true;
        // Climbs plays the get-up animation, sets velocity to (10, 0) and lifts the body 0.8
        // units.
        onPlayerState(PlayerState.PlayerState_Climbs);
    }

    /// <summary>
    /// Returns the target speed, not the measured velocity.
    /// </summary>
    public float getMaxSpeed()
    {
        return _playerSpeedX;
    }

    public override void OnHandler(SupEventType t, params object[] objs)
    {
        
    }

    public void initObj()
    {
        JsonData jsonData = JsonConfigManager.Instance.roleInfo();
        _roleObj = ObjPool.Instance.OnGetObj(jsonData[(int)_roleId]["roleAni"].ToString(), "PlayerPrefab/");
        _roleObj.transform.SetParent(transform);
        // After reparenting, copies the instance's current world position into its local position,
        // so its world coordinates become its offset from this object.
        _roleObj.transform.localPosition = _roleObj.transform.position;

        // Transform.Find returns null for a missing path, and the .gameObject access then throws,
        // so the role prefab must contain these children.
        _groundParticle = _roleObj.transform.Find("TrailRenderer/GroundParticles").gameObject;
        _trailRenderer = _roleObj.transform.Find("TrailRenderer/TrailRenderers").gameObject;

        _shootStartObj = _roleObj.transform.Find("shootStart").gameObject;
        _shootStartObj.SetActive(false);
        _skWeapon = _roleObj.transform.Find("shootStart").GetComponent<SkeletonAnimation>();
        _skWeapon.skeleton.SetSlotsToSetupPose();
        _skWeapon.state.ClearTracks();
        _skWeapon.state.SetAnimation(0, "idle", true);
        // The weapon's Event and Complete handlers are attached once, here. Firing depends on the
        // "attack" event they receive.
        _skWeapon.state.Event += _skWeapon_state_Event;
        _skWeapon.state.Complete += _skWeapon_state_Complete;

        int mapId = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID();
        // Each map's ground-particle and trail prefabs are cloned under the role's own containers.
        GameObject obj = _groundParticles[mapId];
        GameObject objTmp = GameObject.Instantiate<GameObject>(obj);
        objTmp.transform.parent = _groundParticle.transform;

        obj = _trailRenderers[mapId];
        objTmp = GameObject.Instantiate<GameObject>(obj);
        objTmp.transform.parent = _trailRenderer.transform;
        // Looked up on this object, not on the role prefab, so these ground probes stay the same
        // whatever body is shown.
        _coll1 = transform.Find("coll1").gameObject.transform;
        _coll2 = transform.Find("coll2").gameObject.transform;
        _skfangyu2.gameObject.SetActive(false);

        JsonData jsonData1 = JsonConfigManager.Instance.mechasInfo();
        _mechaObj = ObjPool.Instance.OnGetObj(jsonData1[(int)_mechaId]["mechaAni"].ToString(), "PlayerPrefab/");
        _mechaObj.transform.SetParent(transform);
        _mechaObj.transform.localPosition = _mechaObj.transform.position;
        _skMecha = _mechaObj.GetComponent<SkeletonAnimation>();

        _skRole = _roleObj.GetComponent<SkeletonAnimation>();
        // The role and mecha Complete handlers drive state changes when their jump, fall and
        // get-up tracks finish.
        _skRole.state.Complete += _skRole_state_Complete;
        _skMecha.state.Complete += _skMecha_state_Complete;

        JsonData jsonData2 = JsonConfigManager.Instance.skinInfo();
        // The skin name and optional effect come from the skinInfo row for the board ID.
        _skRole.skeleton.SetSkin(jsonData2[(int)_boardId]["skinname"].ToString());
        string boardEffect = jsonData2[(int)_boardId]["effect"].ToString();
        // An empty effect name means the board has no effect. Every later use checks _skinEffect
        // for null.
        if (boardEffect != string.Empty)
        {
            _skinEffect = ObjPool.Instance.OnGetObj(boardEffect, "PlayerPrefab/");
            _skinEffect.transform.SetParent(transform);
            _skinEffect.transform.localPosition = _skinEffect.transform.position;
        }
        else
        {
            _skinEffect = null;
        }
    }
    //数据初始化
    private void initData()
    {
        // Reads the chosen IDs and derives every speed, timer and bonus from them before any
        // object exists.
        _gameModel = Singleton<GameModel>.Instance;
        // Requires a scene object named "UIPlay" with a UIPlay component.
        _uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        _roleId = (RoleType)Singleton<EntityMgr>.Instance.getPlayer().GetUsedRoleID();//获取人物的id
        _mechaId = (MechaType)Singleton<EntityMgr>.Instance.getPlayer().GetUsedMechaID();//机甲的id
        _boardId = (BoardType)Singleton<EntityMgr>.Instance.getPlayer().GetUsedSkidID();//涂料的id

        _state = PlayerState.PlayerState_Run;
        
        JsonData jsonData = JsonConfigManager.Instance.mechasInfo();
        // The mecha "updata" field is split on '|' and then on ','. Index 1 of the first group is
        // the base duration. With "…,8|…" and mecha level 3, _mechaTime becomes 8 + 3 = 11 s.
        string updata = jsonData[(int)_mechaId]["updata"].ToString();
        string[] updataString = updata.Split('|');

        string[] SpeedData = updataString[0].Split(',');

        _xRoleSpeed = _xConstSpeed;//人物的默认水平移动速度
        _yRoleSpeed = _yConstSpeed;//人物的默认竖直跳跃速度

        int UpMecha = Singleton<EntityMgr>.Instance.getPlayer().GetMechaLevel((int)_mechaId);
        _mechaTime = float.Parse(SpeedData[1]) + UpMecha;

        // Gold and score bonuses per mecha type. Level / 5 is integer division, so LingFeng at
        // level 7 gets gold odds 2 + 1 = 3. A type outside this chain keeps the fields' current
        // values.
        if ((int)_mechaId == 0)
        {
            _mechaScoreOdds = 0;
            _mechaGoldOdds = 1;
            _mechaGoldNum = 0;
        }
        else if (_mechaId == MechaType.MechaType_JiDi)
        {
            _mechaScoreOdds = 0;
            _mechaGoldOdds = 1;
            _mechaGoldNum = 4 + UpMecha;
        }
        else if (_mechaId == MechaType.MechaType_SiLei)
        {
            _mechaScoreOdds = 0;
            _mechaGoldOdds = 1;
            _mechaGoldNum = 9 + UpMecha;
        }
        else if (_mechaId == MechaType.MechaType_LingFeng)
        {
            _mechaScoreOdds = 0;
            _mechaGoldNum = 0;
            _mechaGoldOdds = 2 + UpMecha / 5;
        }
        else if (_mechaId == MechaType.MechaType_ZiJingYun)
        {
            _mechaScoreOdds = 2 + UpMecha / 5;
            _mechaGoldOdds = 2 + UpMecha / 5;
            _mechaGoldNum = 0;
        }

        _countMechaTime = 0.0f;

        // Mecha speed is the base plus 30% plus 1% per level. Level 10 gives 35 + 35 × 0.4 = 49.
        _xMechaSpeed = _xConstSpeed + _xConstSpeed * (0.3f + UpMecha * 0.01f);//机甲的水平移动速度（人物速度+人物速度的30%+每级人物速度的1%）
        _yMechaSpeed = _yConstSpeed;//机甲的竖直跳跃速度
        _rotateTime = 3.0f;
        _rotateSpeedx = 25 - 0.5f;

        _isHinderAddition = true;
        _hinderAdditionNum = 0;

        // Role bonus: TaoQi jumps 2.4 higher, and FeiFei's spin boost lasts 1 s longer (3 → 4).
        if (_roleId == RoleType.RoleType_TaoQi)
        {
            _yRoleSpeed += 2.4f;
        }
        else if (_roleId == RoleType.RoleType_FeiFei)
        {
            _rotateTime += 1;
        }

        // Board bonus. Because this is an else-if chain, only one board branch applies, and bobo
        // is the only board that raises two values.
        if (_boardId == BoardType.BoardType_dongli)
        {
            _xRoleSpeed += 1.75f;
        }
        else if (_boardId == BoardType.BoardType_tiaotiao)
        {
            _hinderAdditionNum = 3;
        }
        else if (_boardId == BoardType.BoardType_zaji)
        {
            _hinderAdditionNum = 6;
        }
        else if (_boardId == BoardType.BoardType_kuayue)
        {
            _hinderAdditionNum = 10;
        }
        else if (_boardId == BoardType.BoardType_shandian)
        {
            _rotateSpeedx += 3.5f;
        }
        else if (_boardId == BoardType.BoardType_caijue)
        {
            _xRoleSpeed += 1.75f;
        }
        else if (_boardId == BoardType.BoardType_bobo)
        {
            _xRoleSpeed += 1.75f;
            _rotateSpeedx += 3.5f;
        }
        // The current speeds start from the role speeds, so mecha form changes them only through
        // onCallMecha.
        _playerSpeedX = _xRoleSpeed;
        _playerSpeedY = _yRoleSpeed;
        _maxHeight = Screen.height * 0.91f;
        _ReduceSpeedScalse = 1.0f;
        initBulletCount();
        onCallFire(false);
    }

    /// <summary>
    /// Reads two '|' lists from porpsInfo: row 3 gives max bullets per bullet level, and row 5
    /// gives mecha attack per level. With "3|4|5" and level 1, the max becomes 4. It fills bullets
    /// to max and resets refill progress, which is how AttackBulletLogic finishes a refill.
    /// </summary>
    public void initBulletCount()
    {
        JsonData jsonData = JsonConfigManager.Instance.porpsInfo();
        //获取人物子弹
        string data = jsonData[3]["buycount"].ToString();
        int roleBulletLv = Singleton<EntityMgr>.Instance.getPlayer().GetRoleBulletLevel(0);
        // Throws IndexOutOfRangeException if the saved level is past the end of the list.
        _bulletMaxCount = int.Parse(data.Split('|')[roleBulletLv]);
        GameModel gameModel = Singleton<GameModel>.Instance;
        gameModel.BulletMaxCount = _bulletMaxCount;
        _bulletCount = _bulletMaxCount;


        _addBulletCount = 0.0f;
        //初始化技能伤害
        int mechaAttLv = Singleton<EntityMgr>.Instance.getPlayer().GetRoleBulletLevel(2);
        string str = jsonData[5]["buycount"].ToString();
        gameModel.MechaAttack = int.Parse(str.Split('|')[mechaAttLv]);
        
    }

    //机甲动画播放完回调动作
    private void _skMecha_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 1)
        {
            if (_isGround)
            {
                onMechaState(PlayerState.PlayerState_Run);
            }
            else
            {
                _state = PlayerState.PlayerState_Jumping;
                _skMecha.state.ClearTracks();
                _skMecha.state.SetAnimation(0, "zhikong", true);
            }
        }
    }

    /// <summary>
    /// Track 1 ends in the shield's idle loop. Track 2 is the revive animation from onRevive, and
    /// its end restores control.
    /// </summary>
    private void _skZhaozi_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 1)
        {
            _skZhaozi.state.SetAnimation(0, "idle", true);
        }
        else if (trackEntry.TrackIndex == 2)
        {
            _skZhaozi.gameObject.SetActive(false);
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            GetComponent<Rigidbody2D>().AddForce(Vector2.right * _playerSpeedX * 10);
            // A revived player starts with the Dash prop.
            LevelController.Instance.setPropSkill(PropSkill.PropSkill_Dash);
            CameraFollowTarget.Instance.SoftSnowChange(3);
        }

    }

    //人物动画播放完毕回调动作
    private void _skRole_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 1)
        {
            if (_isGround)
            {
                onRoleState (PlayerState.PlayerState_Run);
            }
            else
            {
                _state = PlayerState.PlayerState_Jumping;
                _skRole.state.ClearTracks();
                _skRole.state.SetAnimation(0, "zhikong", true);
            }
        }
        else if (trackEntry.TrackIndex == 3)
        {
            // After the fall animation, the state becomes Falling and the animation speed goes
            // back to 1 from the 3 set in the Fall branch.
            _state = PlayerState.PlayerState_Falling;
            _rotationNum = 0; //旋转角度设置为0
            _skRole.state.TimeScale = 1;
        }
        else if (trackEntry.TrackIndex == 5)
        {
            _skPaqi.gameObject.SetActive(false);
            // Getting up hides its effect and returns to Run, which also removes the Rigidbody
            // constraints.
            onRoleState(PlayerState.PlayerState_Run);
        }
    }
    /// <summary>
    /// 发射子弹
    /// </summary>
    /// <param name="pos">鼠标的坐标</param>
    public void _skWeapon_AttackPlay(Vector3 pos)
    {
        if (_bulletCount > 0 && _weaponCount >= _weaponCD)
        {
            _skWeapon.skeleton.SetSlotsToSetupPose();
            _skWeapon.state.ClearTracks();
            _skWeapon.state.SetAnimation(0, "attack", false);
            _skWeapon.state.TimeScale = 5;
            _endShootPos = pos;
            _bulletCount--;
            _weaponCount = 0;
        }
    }
    //播放帧动画时回调。记录武器的动画（在那一帧处生成子弹，）
    private void _skWeapon_state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Only the "attack" event spawns a bullet, at the position stored by _skWeapon_AttackPlay.
        if (e.Data.Name == "attack")
        {
            TuLang.Instance.addButtle(_endShootPos);
            _endShootPos = new Vector3(0, 100000, 0);
            SoundMgr.Instance.SoundPlay("bullet_shot", false);
        }
    }
    //动画播放完毕回调，使武器动画回到开始状态，并设置播放时间
    private void _skWeapon_state_Complete(TrackEntry trackEntry)
    {
        // When the attack track ends, the weapon returns to its setup pose, the idle loop and
        // normal speed, ready for the next shot.
        if (trackEntry.TrackIndex == 0)
        {
            _skWeapon.skeleton.SetSlotsToSetupPose();
            _skWeapon.state.ClearTracks();
            _skWeapon.state.SetAnimation(0, "idle", true);
            _skWeapon.state.TimeScale = 1;
        }
    }
    //初始化状态机
    private void initFsm()
    {
        // Three states with callbacks Fall, Jump and Run on their transitions. The machine starts
        // in Run.
        _fsm = new FSM();

        FSM.FSMState runState = new FSM.FSMState("Run", null, null);
        FSM.FSMState fallState = new FSM.FSMState("Fall", null, null);
        FSM.FSMState jumpState = new FSM.FSMState("Jump", null, null);

        FSM.FSMTranslation rToFTrans = new FSM.FSMTranslation(runState, "RunToFall", fallState, Fall);
        FSM.FSMTranslation rToJTrans = new FSM.FSMTranslation(runState, "RunToJump", jumpState, Jump);
        FSM.FSMTranslation fToRTrans = new FSM.FSMTranslation(fallState, "FallToRun", runState, Run);
        FSM.FSMTranslation jToRTrans = new FSM.FSMTranslation(jumpState, "JumpToRun", runState, Run);
        FSM.FSMTranslation jToFTrans = new FSM.FSMTranslation(jumpState, "JumpToFall", fallState, Fall);

        _fsm.AddState(runState);
        _fsm.AddState(fallState);
        _fsm.AddState(jumpState);

        _fsm.AddTranslation(rToFTrans);
        _fsm.AddTranslation(rToJTrans);
        _fsm.AddTranslation(fToRTrans);

        _fsm.curState = runState;
    }
    /// <summary>
    /// Toggles the flame effect. _fireTime resets on both paths, so FixedUpdate's 2.6 s timeout
    /// counts from the most recent call.
    /// </summary>
    public void onCallFire( bool fire)
    {
        if (fire)
        {
            _skFire.gameObject.SetActive(true);
            _skFire.skeleton.SetSlotsToSetupPose();
            _skFire.state.ClearTracks();
            _skFire.state.SetAnimation(0, "animation", true);
            _fireType = true;
        }
        else
        {
            _skFire.gameObject.SetActive(false);
            _fireType = false;
        }
        _fireTime = 0;
    }
    //机甲召唤API
    public void onCallMecha(bool bMecha)
    {
        _skCall.gameObject.SetActive(true);
        // Both handlers detach themselves after firing, so re-adding them on each call keeps one
        // subscription per transformation.
        _skCall.state.Event += _skCall_state_Event;
        _skCall.state.Complete += _skCall_state_Complete;
        if (bMecha)
        {
            // The first call runs while _bMecha is still false, so it goes to the role's Run. The
            // second runs after the flag flips and goes to onMechaState(Run), which starts the
            // mecha run loop and its sound.
            onPlayerState(PlayerState.PlayerState_Run);
            _bMecha = true;
            _skCall.state.ClearTracks();
            _skCall.state.SetAnimation(0, "ren-jijia", false);
            _playerSpeedX = _xMechaSpeed;
            _playerSpeedY = _yMechaSpeed;
            onPlayerState(_state);
            _countMechaTime = 0;

            if (_skinEffect != null)
            {
                _skinEffect.SetActive(false);
            }
            LevelController.Instance._BossCtr.setPlayerAndBossDis(-3);
            onCallFire(false);
        }
        else
        {
            _skCall.state.ClearTracks();
            _skCall.state.SetAnimation(1, "jijia-ren", false);
            // Speeds return to the role values at once, although the body swap waits for the
            // animation event and _bMecha waits for track 1 to complete.
            _playerSpeedX = _xRoleSpeed;
            _playerSpeedY = _yRoleSpeed;
            if (_mechaId == MechaType.MechaType_ZiJingYun)
            {
                SoundMgr.Instance.SoundStop("jijia_fly");
            }
            else
            {
                SoundMgr.Instance.SoundStop("jijia_run");
            }
        }
    }

    /// <summary>
    /// Track 0 ends the summon. Track 1 ends the dismissal, clears _bMecha and replays _state
    /// through the role path.
    /// </summary>
    private void _skCall_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 0)
        {
            _skCall.state.Complete -= _skCall_state_Complete;
            _skCall.gameObject.SetActive(false);
            SoundMgr.Instance.SoundPlay("jijia_appear", false);
        }
        else if (trackEntry.TrackIndex == 1)
        {
            _skCall.state.Complete -= _skCall_state_Complete;
            _skCall.gameObject.SetActive(false);
            _bMecha = false;
            SoundMgr.Instance.SoundPlay("jijia_disappear", false);
            _countMechaTime = 0;
            // onRoleState has animation branches only for Run, Jump, Fall and Climbs. For Jumping
            // or Falling it just sets _state.
            onPlayerState(_state);
        }
    }

    /// <summary>
    /// Swaps which body is visible at the frame named by the event. It restores the skin effect
    /// only on the way back to the role.
    /// </summary>
    private void _skCall_state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "ren-jijia")
        {
            _mechaObj.SetActive(true);
            _roleObj.SetActive(false);
            _skCall.state.Event -= _skCall_state_Event;
        }
        else if (e.Data.Name == "jijia-ren")
        {
            _mechaObj.SetActive(false);
            _roleObj.SetActive(true);
            if (_skinEffect != null)
            {
                _skinEffect.SetActive(true);
            }
            _skCall.state.Event -= _skCall_state_Event;
        }
    }

    //获取机甲是否激活
    public bool getIsMecha()
    {
        return _bMecha;
    }
    //获取分数加成
    public int getScoreOdds()//机甲状态下，从人物身上获取分数加成
    {
        int scoreOdds = 0;
        if (_bMecha)
        {
            scoreOdds = _mechaScoreOdds;
        }
        return scoreOdds;
    }
    /// <summary>
    /// Removes every Rigidbody2D constraint, including FreezePositionX set by SpeedLogic or
    /// StopGame.
    /// </summary>
    private void Run()
    {
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
    }

    /// <summary>
    /// A zero turn count makes a pending rotateSpeed coroutine give no boost.
    /// </summary>
    private void Fall()
    {
        _rotationNum = 0;
    }

    /// <summary>
    /// The tilt is mapped to -180…180. Only a nose-up tilt adds vertical speed, at half a unit per
    /// degree. With _playerSpeedY 12 and a tilt of 20, vy is 22. With 350 (-10), vy is 12.
    /// </summary>
    private void Jump()
    {
        GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
        float angleZ = transform.localEulerAngles.z;
        if (angleZ >= 180)
        {
            angleZ -= 360;
        }
        float Speedy = 0;
        if (angleZ > 0) //角度为正数时增加竖直速度
        {
            Speedy = angleZ * 0.5f;
        }
        float playerSpeedYY = _playerSpeedY + Speedy;
        GetComponent<Rigidbody2D>().velocity = new Vector2(_playerSpeedX , playerSpeedYY);
        // SpeedLogic switches Jump back to Run whenever isGrounded still reports ground, so the
        // lift helps the jump take.
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
    }

    /// <summary>
    /// Stops physics and shows the shield's "chuxian" animation. onRevive reverses both.
    /// </summary>
    public void Die()
    {
        GetComponent<Rigidbody2D>().simulated = false;
        _skZhaozi.gameObject.SetActive(true);
        _skZhaozi.state.ClearTracks();
        _skZhaozi.state.SetAnimation(0, "chuxian", false);
    }

    private void Dash()
    {
    }

    private void Super()
    {
    }
    /// <summary>
    /// 子弹子弹逻辑（果子捡起来不能清子弹）
    /// </summary>
    private void AttackBulletLogic()
    {
        if (_bulletCount <= 0)//子弹不足，子弹生成逻辑。
        {
            float timeScale = 1;
            if (Time.timeScale == Singleton<EntityMgr>.Instance.getPlayer()._time_ScaleTime)
            {
                timeScale = 100.0f;
            }
            _addBulletCount += Time.deltaTime * timeScale;
            _uiPlay.addBulletLogic(false, _addBulletCount / _addBulletTime);
            if (_addBulletCount >= _addBulletTime)//这一段表示冲顶--盈满--生成子弹
            {
                _uiPlay.addBulletLogic(true);
                initBulletCount();
            }
        }
        // The cooldown advances only in attack state, so time spent outside attack state adds
        // nothing toward the next shot.
        if (_gameModel.IsAttackState)
        {
            //武器逻辑-需要射击间隔
            _weaponCount += Time.deltaTime * 100;
        }
    }
    /// <summary>
    /// Keyboard jump is read in Update because GetKeyDown is reliable only per frame. The same
    /// pause and stop checks apply as in FixedUpdate.
    /// </summary>
    private void Update()
    {
        if (_gameModel.IsPuase) { return; }
        if (LevelController.Instance.m_nStopGame) { return; }

        if (Input.GetKeyDown(KeyCode.J))
        {
            PlayerJump();
        }
    }
    /// <summary>
    /// Ground is sampled before the rotation, speed and gravity logic, which all read _isGround.
    /// </summary>
    private void FixedUpdate()
    {
        if (_gameModel.IsPuase) { return; }
        if (LevelController.Instance.m_nStopGame) { return; }

        AttackBulletLogic();

        _isGround = isGrounded();//是否踩在地上
        propSkillLogic();//技能的消除时间逻辑

        hinderAddition();//障碍物加成
        RotationLogic();//旋转逻辑
        SpeedLogic();//移动速度逻辑
        GravityLogic();//重力逻辑

        if (_gameModel.IsDefense)
        {
            ShowDefenseSk();
        }
        else
        {
            HideDefenseSk();
        }

        //旋转时的时间处理
        if (_isRotateState)
        {
            // The boost timer shows whole seconds left, truncated. rotateSpeed may start the count
            // negative: with _rotateTime 3 and 3 turns it starts at -2, so the boost lasts 5 s.
            if (_countRotateTime < _rotateTime)
            {
                _countRotateTime += Time.deltaTime;
                _uiPlay.ShowRotateTime((int)(_rotateTime - _countRotateTime));
            }
            else
            {
                setRotateState(false);
                _uiPlay.ShowRotateTime(0);
            }
        }

        //机甲剩余时间
        if (_bMecha)//机甲时，
        {
            // The UI gets the remaining fraction and seconds. On expiry the -1 sentinel stops both
            // branches, so onCallMecha(false) runs once even though _bMecha stays true until the
            // dismiss animation ends.
            if (_countMechaTime > -1 && _countMechaTime < _mechaTime)
            {
                _countMechaTime += Time.deltaTime;
                LevelController.Instance.updateCall(1.0f - (_countMechaTime / _mechaTime), ((int)(_mechaTime - _countMechaTime)));
            }
            else if (_countMechaTime >= _mechaTime)
            {
                _countMechaTime = -1;
                LevelController.Instance.updateCall(0, -1);
                onCallMecha(false);
            }
        }

        // 踩地光效
        GroundParticle();


        // Publishes the body's velocity to the LevelController each step.
        LevelController.Instance._xSpeed = GetComponent<Rigidbody2D>().velocity.x;
        LevelController.Instance._ySpeed = GetComponent<Rigidbody2D>().velocity.y;
        if (_fireType)//小火技能开启时倒计时2.6秒，关闭小火
        {
            _fireTime += Time.deltaTime;
            if (_fireTime > 2.6f)
            {
                onCallFire(false);
            }
        }
    }

    /// <summary>
    /// The prop timer pauses in mecha form and runs only while a skill is active. At zero it hands
    /// back to LevelController.setPropSkill(None).
    /// </summary>
    private void propSkillLogic()
    {
        if (_bMecha) { return; }
        if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_None) { return; }

        _countPropTime -= Time.deltaTime;//获得道具后的倒计时效果消失
        if (_countPropTime <= 0)
        {
            LevelController.Instance.setPropSkill(PropSkill.PropSkill_None);
        }
    }

    /// <summary>
    /// Fallen states slow down by 0.9 per physics step and stop at 0: vx 2.0 gives 1.1, then 0.2,
    /// then 0. Once stopped with vy exactly 0, X is frozen until Run lifts the constraint.
    /// </summary>
    private void SpeedLogic()
    {
        if (_state == PlayerState.PlayerState_Fall || _state == PlayerState.PlayerState_Falling)
        {
            Vector2 tmpSpeed = GetComponent<Rigidbody2D>().velocity;

            float x = tmpSpeed.x - 0.9f;
            if (x < 0)
            {
                x = 0;
                if (tmpSpeed.y == 0)
                {
                    GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
                }
            }

            GetComponent<Rigidbody2D>().velocity = new Vector2(x, GetComponent<Rigidbody2D>().velocity.y);
            return;
        }

        // Climbing keeps the velocity set by the Climbs branch, so no speed control runs during
        // it.
        if (_state == PlayerState.PlayerState_Climbs || _state == PlayerState.PlayerState_Fall || _state == PlayerState.PlayerState_Falling)
        {
            return;
        }

        // Role target speed is base + prop + boost, the boost being skipped under guzhang. For
        // example, 36.75 + 10.5 + 24.5 = 71.75. Mecha form keeps the speed set by onCallMecha.
        if (!_bMecha)//如果是人物状态，则设置水平速度
        {
            _playerSpeedX = _xRoleSpeed + _propSpeedx;
            if (_isRotateState && LevelController.Instance.getPropSkill() != PropSkill.PropSkill_guzhang)
            {
                _playerSpeedX += _rotateSpeedx;//如果是旋转，则水平速度增加
            }
            
        }

        if (_isGround)
        {
            // Touching ground in Jump or Jumping counts as landing and switches to Run.
            if (_state == PlayerState.PlayerState_Jumping || _state == PlayerState.PlayerState_Jump)
            {
                onPlayerState(PlayerState.PlayerState_Run);
            }
            else
            {
                // Below target, the body is pushed with 8 × speed. Above target ×
                // _ReduceSpeedScalse, vx is clamped to that value: speed 40 with scale 0.5 caps vx
                // at 20.
                if (GetComponent<Rigidbody2D>().velocity.x < _playerSpeedX )
                {
                    GetComponent<Rigidbody2D>().AddForce(Vector2.right * (_playerSpeedX) * 8f);
                }
                if (GetComponent<Rigidbody2D>().velocity.x > _playerSpeedX * _ReduceSpeedScalse)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(_playerSpeedX * _ReduceSpeedScalse, GetComponent<Rigidbody2D>().velocity.y);
                }
            }
        }
    }

    /// <summary>
    /// Heavier gravity on the ground than in the air, switched once per step on _isGround.
    /// </summary>
    private void GravityLogic()
    {
        if (_isGround)
        {
            GetComponent<Rigidbody2D>().gravityScale = _maxGravity;
        }
        else
        {
            GetComponent<Rigidbody2D>().gravityScale = _minGravity;
        }
    }

    /// <summary>
    /// In the air, holding input spins the role body around this object's position, and releasing
    /// eases it upright and snaps the total to whole turns. On the ground, a combined tilt between
    /// 65 and 310 degrees is a crash. Otherwise, completed turns start rotateSpeed.
    /// </summary>
    private void RotationLogic()
    {
        if (_state == PlayerState.PlayerState_Fall || _state == PlayerState.PlayerState_Falling || _bMecha)
        {
            return;
        }

        if (!_isGround)//如果在空中，旋转角度逐渐增加
        {

            if (SingletonMono<InputMgr>.Instance.m_nIsClickDown)
            {
                // No spinning while the spin boost, jiasu or Dash is active.
                if (_isRotateState || LevelController.Instance.getPropSkill() == PropSkill.PropSkill_jiasu || LevelController.Instance.getPropSkill() == PropSkill.PropSkill_Dash)
                {
                    return;
                }
                if (m_nGroundSkyAddRotation < 10.0f)
                {
                    m_nGroundSkyAddRotation += 0.15f;
                }
                _rotationAngles += m_nGroundSkyAddRotation;
                _roleObj.transform.RotateAround(transform.position, new Vector3(0, 0, 1), m_nGroundSkyAddRotation);
            }
            else
            {
                Quaternion _rotation = Quaternion.Euler(0, 0, 0);
                _roleObj.transform.localRotation = Quaternion.Slerp(_roleObj.transform.localRotation, _rotation, Time.deltaTime * 3);
                if (m_nGroundSkyAddRotation > 0)
                {
                    // Snaps to the nearest whole turn. 530 leaves 170, so it rounds down to 360.
                    // 560 leaves 200, so it rounds up to 720.
                    if (_rotationAngles % 360 > 180)
                    {
                        _rotationAngles = ((int)(_rotationAngles / 360) + 1) * 360;
                    }
                    else
                    {
                        _rotationAngles = (int)(_rotationAngles / 360) * 360;
                    }
                }
                m_nGroundSkyAddRotation = 0.0f;
            }
        }
        else//如果在陆地上，将角度还原，并对加速奖励作出判断
        {
            float _roleObjAngle = _roleObj.transform.localEulerAngles.z;
            float _heroAngle = transform.localEulerAngles.z;
            float _angleAdd = _roleObjAngle + _heroAngle;
            // Role tilt plus body tilt: 40 + 30 = 70 is a crash, and 20 + 10 = 30 lands safely.
            if (_angleAdd > 65 && _angleAdd < 310)
            {
                InitRotation();
                Debug.Log("rotation=" + _angleAdd);
                onPlayerState(PlayerState.PlayerState_Fall);
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else
            {
                if (m_nGroundSkyAddRotation > 0)
                {
                    if (_rotationAngles % 360 > 180)
                    {
                        _rotationAngles = ((int)(_rotationAngles / 360) + 1) * 360;
                    }
                    else
                    {
                        _rotationAngles = (int)(_rotationAngles / 360) * 360;
                    }
                }

                // A boost needs at least one whole turn and is withheld during attack state or
                // guzhang. The turn count goes to rotateSpeed through _rotationNum.
                if (!_gameModel.IsAttackState && (int)(_rotationAngles / 360) > 0 && LevelController.Instance.getPropSkill() != PropSkill.PropSkill_guzhang)
                {
                    _rotationNum = (int)(_rotationAngles / 360);
                    StartCoroutine(rotateSpeed());
                }
            }
            // Spin tracking resets on every grounded step, so turns never carry across landings.
            _rotationAngles = 0;
            m_nGroundSkyAddRotation = 0.0f;
            _roleObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
    /// <summary>
    /// 旋转加速度的实现（直接掉落到地上不给加速度）
    /// </summary>
    /// <returns></returns>
    IEnumerator rotateSpeed()
    {
        yield return new WaitForSeconds(0);
        if (_state != PlayerState.PlayerState_Fall && _state != PlayerState.PlayerState_Falling && _rotationNum > 0)
        {
            LevelController.Instance._rotateNum ++;//旋转圈数计算-----
            setRotateState(true);//旋转描述状态-----1008
            // setRotateState(true) has just set the counter to 0, so this overwrites it. Two turns
            // gives -1, which adds one second.
            _countRotateTime = -(_rotationNum - 1);

            if (_boardId == BoardType.BoardType_zaji)
            {
                _isHinderAddition = false;
                StartCoroutine(addGoldByHinder());
            }
            int type = 2;
            // Reports type 2 with the number of turns.
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, (int)_rotationNum);

            UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
            if (uiPlay != null)
            {
                uiPlay.showTips(TipsType.TipsType_rotation, (PropSkill)((int)_rotationNum));
            }
        }
    }

    /// <summary>
    /// 将角色和图层的角度还原为0,坐标向上偏移一点点
    /// </summary>
    private void InitRotation()//当角色落在地上时，初始化位置和坐标
    {
        _roleObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        transform.position = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
    }

    /// <summary>
    /// Fallen states hide both effects. Otherwise the trail shows, and the ground particles show
    /// only while grounded, being hidden one frame later when airborne.
    /// </summary>
    private void GroundParticle()
    {
        if (_bMecha)
        { return; }

        if (_state == PlayerState.PlayerState_Fall || _state == PlayerState.PlayerState_Falling)
        {
            _groundParticle.SetActive(false);
            _trailRenderer.SetActive(false);
            return;
        }
        _trailRenderer.SetActive(true);

        if (!_isGround)
        {
            StartCoroutine(HideGroundParticle());
        }
        else
        {
            _groundParticle.SetActive(true);
        }
    }

    IEnumerator HideGroundParticle()
    {
        yield return new WaitForSeconds(0);
        _groundParticle.SetActive(false);
    }

    /// <summary>
    /// Freezes horizontal motion and idles the boss. ContinueGame undoes both and resets the
    /// camera.
    /// </summary>
    public void StopGame()
    {
        LevelController.Instance.m_nStopGame = true;
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
        SingletonMono<BossMonster>.Instance._skBoss.state.SetAnimation(0, "idle", true);
    }

    public void ContinueGame()
    {
        LevelController.Instance.m_nStopGame = false;
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        SingletonMono<BossMonster>.Instance._skBoss.state.SetAnimation(0, "move", true);
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        uiPlay.InitCamera(10);
    }

    /// <summary>
    /// Casts two 0.6-unit rays down from coll1 and coll2 against the ground layer. Either hit
    /// counts as grounded, so standing on an edge with one probe over a gap still counts as ground.
    /// </summary>
    public bool isGrounded()
    {
        Vector2 v2 = (Vector2)_coll1.position;
        Vector2 dir = Vector2.down;
        float raylen = 0.6f;

        Vector2 v22 = (Vector2)_coll2.position;
        Vector2 dir2 = Vector2.down;
        Debug.DrawRay(v2, dir, Color.green);
        Debug.DrawRay(v22, dir2, Color.green);
        RaycastHit2D hit = Physics2D.Raycast(v2, dir, raylen, _groundLayer);
        RaycastHit2D hit2 = Physics2D.Raycast(v22, dir2, raylen, _groundLayer);

        if (hit.collider != null || hit2.collider != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only airborne, in role form, on the tiaotiao or kuayue board, and while the gate is open. A
    /// 20-unit downward ray onto the obstacle layer schedules a reward.
    /// </summary>
    private void hinderAddition()//检测障碍物加成
    {
        if (!_isHinderAddition || _isGround || _bMecha)
        {
            return;
        }

        if (_boardId == BoardType.BoardType_tiaotiao || _boardId == BoardType.BoardType_kuayue)
        {
            Vector2 roleCenter = (Vector2)transform.position;
            Vector2 roledir = Vector2.down;
            float roleDistance = 20;
            Debug.DrawRay(roleCenter, roledir, Color.red);
            RaycastHit2D hitRole = Physics2D.Raycast(roleCenter, roledir, roleDistance, _hinderLayer);
            if (hitRole.collider != null)
            {
                _isHinderAddition = false;
                StartCoroutine(addGoldByHinder());
            }
        }
    }

    /// <summary>
    /// Reopens the gate after 0.1 s, so gold keeps coming every 0.1 s while the ray stays on an
    /// obstacle. Gold is withheld if the player has fallen. On tiaotiao each award is 3.
    /// </summary>
    IEnumerator addGoldByHinder()
    {
        yield return new WaitForSeconds(0.1f);
        _isHinderAddition = true;
        if (_state != PlayerState.PlayerState_Fall && _state != PlayerState.PlayerState_Falling)
        {
            LevelController.Instance.addGold(_hinderAdditionNum);
        }
    }

    /// <summary>
    /// Turning on plays effects, sets vx to 80, moves the boss distance by -3 and sets the camera's
    /// _isCanShoot to 2, which genSuiLogic resets after _huiGuiTime. It also stands a fallen player
    /// up.
    /// </summary>
    public void setRotateState(bool state)
    {
        _isRotateState = state;
        if (_isRotateState)
        {
            SoundMgr.Instance.SoundPlay("prop_jiasu", false);
            _countRotateTime = 0;
            _skChongci1.gameObject.SetActive(true);
            _skChongci1.state.SetAnimation(0, "effect_chongci_putong", true);
            CameraFollowTarget.Instance.ShakeSmallLoop();
            LevelController.Instance._BossCtr.setPlayerAndBossDis(-3);
            GetComponent<Rigidbody2D>().velocity = new Vector2(80, GetComponent<Rigidbody2D>().velocity.y);
            CameraFollowTarget.Instance._isCanShoot = 2;
            StartCoroutine(genSuiLogic());
            CameraFollowTarget.Instance.SoftSnowChange(3);
            _uiPlay.ShowRotatePos(true);

            if ( LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Fall || LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Falling)
            {
                onPlayerState(PlayerState.PlayerState_Climbs);
            }
        }
        else
        {
            // Camera mode 2 is restored only if Dash is not active, because Dash keeps mode 3.
            if (LevelController.Instance.getPropSkill() != PropSkill.PropSkill_Dash)
            {
                CameraFollowTarget.Instance.SoftSnowChange(2);
            }
            _uiPlay.ShowRotatePos(false);
            _countRotateTime = 0;
            _skChongci1.gameObject.SetActive(false);

            CameraFollowTarget.Instance.StopShakeSmallLoop();
        }
    }

    IEnumerator genSuiLogic()
    {
        yield return new WaitForSeconds(_huiGuiTime);
        CameraFollowTarget.Instance._isCanShoot = 0;
    }

    /// <summary>
    /// The single entry for animation state changes, routed by the current body.
    /// </summary>
    public void onPlayerState(PlayerState state)//处理人物动画-----------
    {
        if (_bMecha)
        {
            onMechaState(state);
        }
        else
        {
            onRoleState(state);
        }
    }

    /// <summary>
    /// Each branch plays its animation on the track that the role Complete handler expects: Run on
    /// 0, Jump on 1, Fall on 3 and Climbs on 5. Die only records the state.
    /// </summary>
    private void onRoleState(PlayerState state)//处理人物动画-----------
    {
        if (state == PlayerState.PlayerState_Die)
        {
            _state = state;
            return;
        }

        _state = state;
        if (state == PlayerState.PlayerState_Run)
        {
            _skRole.skeleton.SetSlotsToSetupPose();
            _skRole.state.ClearTracks();
            _skRole.state.SetAnimation(0, "huaxing", true);
            // The camera shakes on re-entering Run only when already moving faster than 5.
            if (GetComponent<Rigidbody2D>().velocity.x > 5)
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }

            Run();
        }
        else if (state == PlayerState.PlayerState_Jump)
        {
            _skRole.state.ClearTracks();
            _skRole.state.SetAnimation(1, "zhikong", false);
            SoundMgr.Instance.SoundPlay("role_jump", false);
            Jump();
        }
        else if (state == PlayerState.PlayerState_Fall)
        {
            int type = 0;
            // Reports type 0 on every fall.
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type);
            SoundMgr.Instance.SoundPlay("role_fall", false);
            CameraFollowTarget.Instance.SoftSnowChange(2);
            _skRole.state.ClearTracks();
            // The fall animation plays at 3× speed, and track 3's completion restores speed 1.
            _skRole.state.TimeScale = 3;
            _skRole.state.SetAnimation(3, "shuaidao", false);
            Fall();     //人物动画设置为摔倒
            InitRotation();

            StopCoroutine(rotateSpeed());
            setRotateState(false);
            _gameModel.IsDefense = false;
            // Falling ends the boost and defense, moves the boss distance by 10, hides the skin
            // effect and resets every transport's shooter data.
            LevelController.Instance._BossCtr.setPlayerAndBossDis(10);
            if (_skinEffect != null)
            {
                _skinEffect.SetActive(false);
            }

            TuLang.Instance.HurtHeroInitData();
            foreach (GameObject yuncheObj in LevelController.Instance.m_nYunShuCheList)
            {
                Yunshuche  yuncheCtr = yuncheObj.GetComponent<Yunshuche>();
                yuncheCtr.resetShooterData();
            }
        }
        else if (state == PlayerState.PlayerState_Climbs)
        {
            InitRotation();
            if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_Dash)//吃到了喷射器，爬坡时不会改变震动方式
            {
                CameraFollowTarget.Instance.SoftSnowChange(3);
            }
            else
            {
                CameraFollowTarget.Instance.SoftSnowChange(2);
            }
            _skPaqi.gameObject.SetActive(true);
            _skPaqi.state.SetAnimation(0, "effect_paqi", false);
            _skRole.state.ClearTracks();
            _skRole.state.SetAnimation(5, "paqi", false);
            if (_skinEffect != null)
            {
                _skinEffect.SetActive(true);
            }
            // Climbing gives a slow forward start and a lift. SpeedLogic leaves velocity alone
            // until track 5 completes and sets Run.
            GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z);
        }
    }
    /// <summary>
    /// 处理机甲动画
    /// </summary>
    /// <param name="state"></param>
    private void onMechaState(PlayerState state)
    {
        if (state == PlayerState.PlayerState_Run)
        {
            _state = state;

            _skMecha.state.ClearTracks();
            _skMecha.state.SetAnimation(0, "huaxing", true);
            // The ZiJingYun mecha uses the fly sounds, and every other mecha uses the run sounds.
            if (_mechaId == MechaType.MechaType_ZiJingYun)
            {
                SoundMgr.Instance.SoundPlay("jijia_fly", true);
            }
            else
            {
                SoundMgr.Instance.SoundPlay("jijia_run", true);
            }
            Run();
        }
        else if (state == PlayerState.PlayerState_Jump)
        {
            _state = state;

            _skMecha.state.ClearTracks();
            _skMecha.state.SetAnimation(1, "zhikong", false);
            if (_mechaId == MechaType.MechaType_ZiJingYun)
            {
                SoundMgr.Instance.SoundStop("jijia_fly");
                SoundMgr.Instance.SoundPlay("jijia_fly_jump", false);
            }
            else
            {
                SoundMgr.Instance.SoundStop("jijia_run");
                SoundMgr.Instance.SoundPlay("jijia_jump", false);
            }
            Jump();
        }
    }

    /// <summary>
    /// Turns the flame off, loads the duration from the playProp row for the skill's enum value,
    /// then applies that skill's speed, effect and camera changes and reports its chengjiuLogic
    /// type.
    /// </summary>
    public void setPropSkill(PropSkill skill)
    {
        onCallFire(false);

        JsonData jsonData = JsonConfigManager.Instance.playProp();
        string tmptime = jsonData[(int)skill]["time"].ToString();
        _countPropTime = float.Parse(tmptime);

        if (skill == PropSkill.PropSkill_Dash)
        {
            // Dash and jiasu both add 10.5 to the role target speed in SpeedLogic.
            _propSpeedx = 5 * 2 + 0.5f;
            
            _skChongci2.gameObject.SetActive(true);
            _skChongci2.state.SetAnimation(0, "effect_chongci", true);
            SoundMgr.Instance.SoundPlay("prop_jiasu", false);
            LevelController.Instance._BossCtr.setPlayerAndBossDis(-5);
            CameraFollowTarget.Instance.SoftSnowChange(3);

            // Picking up Dash or jiasu while fallen starts the get-up animation.
            if (LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Fall || LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Falling)
            {
                onPlayerState(PlayerState.PlayerState_Climbs);
            }
        }
        else if (skill == PropSkill.PropSkill_chizhi)
        {
            SoundMgr.Instance.SoundPlay("prop_chizhi", false);
            _skProp.gameObject.SetActive(true);
            _skProp.skeleton.SetSkin("chizhi");
            // chizhi slows the role target by 3.5.
            _propSpeedx = -3.5f;

            int type = 10;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
        else if (skill == PropSkill.PropSkill_guzhang)
        {
            SoundMgr.Instance.SoundPlay("prop_guzhang", false);
            _skProp.gameObject.SetActive(true);
            _skProp.skeleton.SetSkin("guzhang");
            int type = 11;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
        else if (skill == PropSkill.PropSkill_wenluan)
        {
            SoundMgr.Instance.SoundPlay("prop_wenluan", false);
            _skProp.gameObject.SetActive(true);
            _skProp.skeleton.SetSkin("wenluan");
            int type = 9;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
        else if (skill == PropSkill.PropSkill_jiasu)
        {
            SoundMgr.Instance.SoundPlay("prop_jiasu", false);
            _propSpeedx = 5 * 2 + 0.5f;
            LevelController.Instance._BossCtr.setPlayerAndBossDis(-3);
            _skChongci1.gameObject.SetActive(true);
            _skChongci1.state.SetAnimation(0, "effect_chongci_putong", true);
            CameraFollowTarget.Instance.SoftSnowChange(3);
            if (LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Fall || LevelController.Instance.getPlayerState() == PlayerState.PlayerState_Falling)
            {
                onPlayerState(PlayerState.PlayerState_Climbs);
            }

            int type = 12;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
        else if (skill == PropSkill.PropSkill_zhimang)
        {
            SoundMgr.Instance.SoundPlay("prop_zhimang", false);
        }
        else if (skill == PropSkill.PropSkill_cishi)
        {
            SoundMgr.Instance.SoundPlay("prop_cishi", false);
            int type = 13;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
        else if (skill == PropSkill.PropSkill_shuangbei)
        {
            SoundMgr.Instance.SoundPlay("prop_shuangbei", false);
            int type = 14;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic( type);
        }
    }

    /// <summary>
    /// Zeroes the timer and prop speed, hides the skill's effect, shows the spring button after
    /// Dash, then calls LevelController.setPropSkill().
    /// </summary>
    public void cancelPropSkill(PropSkill skill)
    {
        _countPropTime = 0;
        _propSpeedx = 0;
        if (skill == PropSkill.PropSkill_Dash)
        {
            _skChongci2.gameObject.SetActive(false);
            _uiPlay.onShowSpringBtn();
        }
        else if (skill == PropSkill.PropSkill_chizhi || skill == PropSkill.PropSkill_guzhang || skill == PropSkill.PropSkill_wenluan)
        {
            _skProp.gameObject.SetActive(false);
        }
        else if (skill == PropSkill.PropSkill_jiasu)
        {
            _skChongci1.gameObject.SetActive(false);
        }
        LevelController.Instance.setPropSkill();
    }

    /// <summary>
    /// Called every FixedUpdate while GameModel.IsDefense is true.
    /// </summary>
    public void ShowDefenseSk()
    {
        _skfangyu2.gameObject.SetActive(true);
    }

    public void HideDefenseSk()
    {
        // The activeSelf check skips a redundant SetActive on the steps when defense is already
        // off.
        if (_skfangyu2.gameObject.activeSelf)
        {
            _skfangyu2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A jump starts only from Run on the ground, so pressing during Jump, Fall or Climbs does
    /// nothing. The J key in Update calls this too.
    /// </summary>
    public void PlayerJump()
    {
        if (_isGround)
        {
            if (_state == PlayerState.PlayerState_Run)
            {
                onPlayerState(PlayerState.PlayerState_Jump);
            }
        }
    }
}
