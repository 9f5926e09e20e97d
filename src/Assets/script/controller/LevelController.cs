/*
 * Runs one level of play. OnEnable loads the map prefab, places the player and boss and tints the
 * camera, and Start then resets the per-run counters. Each physics step, while the game is neither
 * paused nor stopped, whole units of forward player movement become distance and score. That
 * distance is also passed to _TulangCtr and to two spawn counters, which spawn small and big
 * Yunshuche vehicles when they pass thresholds read from config rows. Other game code calls the
 * public methods to apply props, collect chips and summon the mecha, revive, and stop or start the
 * game. FixedUpdate does nothing until onStartGame clears the stop flag that initData sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// -依据当前所有物体的坐标点，控制当前场景中人物与游戏家园
// 的行走、奔跑或者其他动作状态的切换
public class LevelController : ObreFen.SingletonMono<LevelController> 
{
    public GameObject _mapObj;

    // 当前赋值脚本对像
    public MapController _mapCtr;
    public PlayerController _playerCtr;
    public BossMonster _BossCtr;
    public TuLang _TulangCtr;


    /// <summary>
    /// Zeroed by initData and again whenever isStopGame(true) stops the game.
    /// </summary>
    public float _xSpeed;           // 控制X轴逐渐加速
    public float _ySpeed;           // 控制Y轴逐渐加速

    /// <summary>
    /// Used only as an extra leftward x offset, in world units, when AddZhuiZongDaoDan places a
    /// homing bullet outside the camera view.
    /// </summary>
    private const float _oddsTime = 10;
    private float _countOddsTime;

    /// <summary>
    /// Player x at the last distance update, used as the baseline for the next measurement in
    /// FixedUpdate.
    /// </summary>
    private float _srcoePosx;
    public int _golds;              //当前金币
    public int _chips;
    /// <summary>
    /// Holds only distance-based score; the displayed total adds _hitTuLang and _hitYunShuChe on
    /// top.
    /// </summary>
    public int _score;              // 游戏得分
    public int _distance;           // 距离
    [HideInInspector]
    public int _hitTuLang;          // 撞上土狼的分数
    [HideInInspector]
    public int _hitYunShuChe;       // 撞上运输车的分数

    public int _level;              // 等级
    /// <summary>
    /// Chips needed to summon the mecha: addChip stops counting at this value, and onCollMecha acts
    /// only once it is reached.
    /// </summary>
    private int _chipsMaxNum;           //最高芯片

    /// <summary>
    /// Distance run since the last small and big spawn checks; each is reset to 0 when it passes
    /// its threshold, even if the spawn cap then blocks the spawn.
    /// </summary>
    private int _smallCreaterYunShuCheDis;
    private int _bigCreaterYunShuCheDis;

    // 游戏结束标识
    public bool m_nStopGame;
    /// <summary>
    /// Set after the one free revive that onDieLogic gives the BaDou role; initData does not clear
    /// it.
    /// </summary>
    private bool _bRevive;      // 作战服主动技能需要
    public int _nReviveNum;   // 复活的次数，复活一次需要关闭一次广告

    // 是否免疫伤害
    public bool _bSuper;
    public bool _bDash;

    public int _rotateNum;
    public int _guidepostNum;
    /// <summary>
    /// No small vehicle is spawned while _smallYunshucheCount is at this value; big vehicles use a
    /// fixed cap of 1 instead.
    /// </summary>
    private int _MaxYunshucheCount = 2;

    /// <summary>
    /// Every spawned vehicle is added here, and MissileShoot searches this list for a target.
    /// </summary>
    public List<GameObject> m_nYunShuCheList = new List<GameObject>();
    public GameObject _createYunshuche;
    public GameObject _SmallYunshucheObj;
    public GameObject _BigYunshucheObj;
    [HideInInspector]
    public int _smallYunshucheCount;
    [HideInInspector]
    public int _bigYunshucheCount;
    public GameObject _Buttle;

    private GameObject _endObj;
    private GameModel _gameModel;
    /// <summary>
    /// Row indexes into the small and big vehicle config tables; each advances after a spawn and
    /// stops at the table's last row.
    /// </summary>
    private int _smallNum;
    private int _bigNum;
    /// <summary>
    /// Spawn thresholds, taken from the "dis" field of the current config row.
    /// </summary>
    private int _smallShowDis = 1200;
    private int _bigShowDis = 1200;
    private LitJson.JsonData _jsonSmallInfo;
    private LitJson.JsonData _jsonBigInfo;

    public bool _bRefurbishUI = true;



    private PropSkill _propSkill = PropSkill.PropSkill_None;            //当前道具类型

    // Use this for initialization
    void Start () {
        initData();
	}

    void OnEnable()
    {
        setMap();
    }

    void initData()
    {
        _smallNum = 0;
        _bigNum = 0;

        _xSpeed = 0;
        _ySpeed = 0;

        _golds = 0;
        _chips = 0;
        _score = 0;
        _distance = 0;
        _hitTuLang = 0;
        _hitYunShuChe = 0;
        _rotateNum = 0;
        _guidepostNum = 0;
        _srcoePosx = 0;
        m_nStopGame = true;
        _nReviveNum = 0;
        _bSuper = false;
        _bDash = false;

        this._smallCreaterYunShuCheDis = 0;
        this._bigCreaterYunShuCheDis = 0;

        // Clears the per-run flags on the shared GameModel singleton.
        _gameModel = ObreFen.Singleton<GameModel>.Instance;
        _gameModel.IsHaveSupport = false;
        _gameModel.IsPuase       = false;
        _gameModel.FristOnClickYunShuChe = false;

        if (ObreFen.Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.Editor)
        {
            _chipsMaxNum = 10;
        }
        else
        {
            _chipsMaxNum = 10;
        }

        m_nYunShuCheList.Clear();
      

        _smallYunshucheCount = 0;
        _bigYunshucheCount = 0;
        _jsonSmallInfo = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.tabSmallYunShuChe();
        _jsonBigInfo   = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.tabBigYunShuChe();

        // The first thresholds come from row 0, because _smallNum and _bigNum were just reset.
        _smallShowDis = int.Parse(_jsonSmallInfo[_smallNum]["dis"].ToString());
        _bigShowDis   = int.Parse(_jsonBigInfo[_bigNum]["dis"].ToString());
    }

    public void setMap()
    {
        // mapId is 0-based while prefab names are 1-based: id 0 gives "MapPrefab/Map1", which the
        // split turns into name "Map1" and folder "MapPrefab/".
        int mapId = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID(0);  //选择的当前地图类型

        // 加载序列地图
        string map =  "MapPrefab/Map" + (mapId + 1);
        string[] sArray = map.Split('/');
        _mapObj    = ObreFen.Singleton<ObreFen.ObjPool>.Instance.OnGetObj(sArray[1], sArray[0] + "/");
        _mapCtr = _mapObj.GetComponent<MapController>();

        // 设置角色模型
        _playerCtr = GameObject.Find("Player").GetComponent<PlayerController>();
        _playerCtr.transform.position = _mapCtr._playerPos.localPosition;

        // 设置土狼模型
        _BossCtr = GameObject.Find("BossMonster").GetComponent<BossMonster>();
        _BossCtr.transform.position = _mapCtr._bossPos.localPosition;

        LitJson.JsonData mapJson = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.mapsInfo();

        // "color" is stored as "r,g,b" with 0–255 integers, so "51,102,255" becomes (0.2, 0.4,
        // 1.0, 1).
        string sColor = mapJson[mapId]["color"].ToString();
        string[] arrColor = sColor.Split(',');
        Color color = new Color(int.Parse(arrColor[0])/255.0f, int.Parse(arrColor[1]) / 255.0f, int.Parse(arrColor[2]) / 255.0f, 1);

        GameObject camera = GameObject.Find("Main Camera");
        Camera c = camera.GetComponent<Camera>();
        c.backgroundColor = color;

        // 获取等级   1v1 2v2  3v3 4v4 5v5 
        _level = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);

        // 测试等级是否获取成功
        LitJson.JsonData json = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.playerLevelInfo();

        Debug.Log("roleJson = " + json["4.0"]["exp"].ToString());
    }

	
	void FixedUpdate () {

        // A paused or stopped game skips both vehicle spawning and distance scoring for this step.
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (m_nStopGame)
        {
            return;
        }

        // 控制原输车
        Yunshuchelogic();

        // 距离与分数
        int distance = (int)(_playerCtr.transform.position.x - _srcoePosx);

        if (distance >= 1)
        {
            if (_playerCtr.getIsMecha())
            {
                // 机甲状态下    机甲仓退奔跑
                int type = 8;
                ObreFen.Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, distance);
            }
            else
            {
                // 驾驶中    驾驶距离
                int type = 7;
                ObreFen.Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, distance);
            }

            // The baseline jumps to the current x rather than advancing by whole units, so a move
            // of 2.7 counts as 2 and the 0.7 is dropped.
            _srcoePosx = _playerCtr.transform.position.x;
            _distance += distance;

            // Each unit is worth 1 plus the player's score odds; for example, 3 units with odds 1
            // add 6.
            _score += distance * (1 + _playerCtr.getScoreOdds());

            UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
            uiPlay.updateScore(_score + _hitTuLang + _hitYunShuChe);
            uiPlay.updateDis(_distance);

            // 土狼前进
            _TulangCtr.updateDis(distance);

            // Both spawn counters grow by the same distance, but they are compared with separate
            // thresholds.
            _smallCreaterYunShuCheDis += distance;

            _bigCreaterYunShuCheDis += distance;
        }

        
    }

    void Yunshuchelogic()
    {
        // The comparison is strict: with a threshold of 1200, a counter at exactly 1200 does not
        // trigger a spawn.
        if (_smallCreaterYunShuCheDis > _smallShowDis)
        {
            _smallCreaterYunShuCheDis = 0;

            if (_smallYunshucheCount < _MaxYunshucheCount)
            {
                _smallYunshucheCount++;
                // 创建小运输车
                GameObject smallPick = GameObject.Instantiate(_SmallYunshucheObj);
                smallPick.name = "smallyunshuche";
                Yunshuche sp = smallPick.GetComponent<Yunshuche>();
                sp.m_State = Yunshuche.YunshucheType.Small;
                sp._addScore = int.Parse(_jsonSmallInfo[_smallNum]["addscore"].ToString());
                sp._reduceScore = int.Parse(_jsonSmallInfo[_smallNum]["reducescore"].ToString());
                sp._addGoldCount = int.Parse(_jsonSmallInfo[_smallNum]["goldcount"].ToString());
                sp._HPMax = int.Parse(_jsonSmallInfo[_smallNum]["hp"].ToString());
                sp._overTime = int.Parse(_jsonSmallInfo[_smallNum]["overtime"].ToString());
                smallPick.transform.localScale = Vector3.one * 2;
                smallPick.transform.position = new Vector3(_createYunshuche.transform.position.x, _createYunshuche.transform.position.y, _createYunshuche.transform.position.z);
            
                m_nYunShuCheList.Add(smallPick);
                // Once the table is used up, the index stays on the last row, so later spawns
                // repeat that row's values and threshold.
                if (_smallNum < _jsonSmallInfo.Count - 1)
                {
                    _smallNum++;
                }
                _smallShowDis = int.Parse(_jsonSmallInfo[_smallNum]["dis"].ToString());
            }
        }

        if (_bigCreaterYunShuCheDis > _bigShowDis)
        {

            _bigCreaterYunShuCheDis = 0;

            // Only one big vehicle is counted at a time.
            if (_bigYunshucheCount < 1)
            {
                _bigYunshucheCount++;
                // 创建大运输车
                GameObject bigPick = GameObject.Instantiate(_BigYunshucheObj);
                bigPick.name = "bigyunshuche";
                Yunshuche bp = bigPick.GetComponent<Yunshuche>();
                bp.m_State = Yunshuche.YunshucheType.Big;
                // Big vehicles get an attack interval but no overtime; small vehicles get an
                // overtime but no attack interval.
                bp._shootTime       = float.Parse(_jsonBigInfo[_bigNum]["attacktime"].ToString());
                bp._addScore        = int.Parse(_jsonBigInfo[_bigNum]["addscore"].ToString());
                bp._reduceScore     = int.Parse(_jsonBigInfo[_bigNum]["reducescore"].ToString());
                bp._addGoldCount    = int.Parse(_jsonBigInfo[_bigNum]["goldcount"].ToString());
                bp._HPMax           = int.Parse(_jsonBigInfo[_bigNum]["hp"].ToString());
                bigPick.transform.localScale = Vector3.one * 2.5f;
                bigPick.transform.position = new Vector3(_createYunshuche.transform.position.x, _createYunshuche.transform.position.y, _createYunshuche.transform.position.z);

                m_nYunShuCheList.Add(bigPick);
                if (_bigNum < _jsonBigInfo.Count - 1)
                {
                    _bigNum++;
                }
                _bigShowDis = int.Parse(_jsonBigInfo[_bigNum]["dis"].ToString());
            }
        }
    }

    /// <summary>
    /// Picks the vehicle nearest the player along x among those horizontally on screen, and
    /// launches a homing bullet at it; if no vehicle is on screen, the bullet gets no target.
    /// </summary>
    public void MissileShoot()
    {
        GameObject minObj = null;
        float minDis = 100000;
        foreach (var obj in ObreFen.SingletonMono<LevelController>.Instance.m_nYunShuCheList)
        {
            Vector3 yunShuCheScreenPos = obj.transform.position;
            Vector3 UIPos = Camera.main.WorldToScreenPoint(yunShuCheScreenPos);
            // The upper bound works out to Screen.width, so this checks 0 < screen x <
            // Screen.width.
            if (UIPos.x < 1136 * (Screen.width / 1136.0f) && UIPos.x > 0)
            {
                Vector3 posObj = obj.transform.position;
                Vector3 posPlayer = _playerCtr.transform.position;
                // Zeroing y and z makes the comparison use only horizontal separation.
                posObj.y = 0; posObj.z = 0;
                posPlayer.y = 0; posPlayer.z = 0;
                float distance = Vector3.Distance(posObj, posPlayer);
                if (minDis > distance)
                {
                    minDis = distance;
                    minObj = obj;
                }
            }
        }
        AddZhuiZongDaoDan(minObj);
    }

    void AddZhuiZongDaoDan(GameObject objs)
    {
        GameObject ButtleObj = GameObject.Instantiate(_Buttle);
        ButtleObj.name = "zhuizongdan";
        GameObject camera = GlobalConsts.GetMainCameraGameObject();
        float cameraWidth = camera.GetComponent<Camera>().orthographicSize;
        float num = 0;
        if (objs != null)
        {
            num = 0;
        }
        // The bullet starts left of the camera centre by orthographicSize plus 10, and higher by
        // orthographicSize; with the camera at (50, 0) and size 5, it starts at (35, 5, 0).
        ButtleObj.transform.position = new Vector3(camera.transform.position.x - (_oddsTime + cameraWidth), camera.transform.position.y + (cameraWidth - num), 0);
        Bullet buttle = ButtleObj.GetComponent<Bullet>();
        buttle.m_State = Bullet.ButtleType.ZhuiZongDan;
        buttle._moveSpeed = 100;

        if (objs == null)
        {
            buttle._endObj = null;
            Debug.Log("打击为空");
        }
        else
        {
            Debug.Log("有打击目标");
            buttle._endObj = objs;
        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    public void onRevive(bool addNum = true)
    {
        // The free revive in onDieLogic passes false, so it does not count toward _nReviveNum.
        if (addNum)
        {
            _nReviveNum++;
        }

        _playerCtr.onRevive();
        _BossCtr.onRevive();
        isStopGame(false);

        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        if (uiPlay != null)
        {
            uiPlay.showTips(TipsType.TipsType_revive, PropSkill.PropSkill_None);
        }
    }

    /// <summary>
    /// 刷新地块
    /// </summary>
    public void mapUpDate()
    {
        _mapCtr.rePosition();
    }

    /// <summary>
    /// 设置角色状态
    /// </summary>
    /// <param name="state"></param>
    public void onPlayerState(PlayerState state)
    {
        _playerCtr.onPlayerState(state);
    }

    public PlayerState getPlayerState()
    {
        return _playerCtr._state;
    }

    /// <summary>
    /// 设置当前道具技能
    /// </summary>
    public void setPropSkill(PropSkill skill)
    {
		// The old skill is cancelled on the player before the new one is stored; passing
		// PropSkill_None only updates the UI and leaves the player with no skill.
		cancelPropSkill ();

        _propSkill = skill;
      
        // 展示效果
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();

        uiPlay.showPropTime(skill);

        // 激活道具技能
        if (_propSkill == PropSkill.PropSkill_None)
        {
            return;
        }

        _playerCtr.setPropSkill(skill);
    }

    /// <summary>
    ///  获取当前道具技能类型
    /// </summary>
    /// <returns></returns>
    public PropSkill getPropSkill()
    {
        return _propSkill;
    }

    /// <summary>
    /// 设置为非激活状态
    /// </summary>
    public void setPropSkill()
    {
        _propSkill = PropSkill.PropSkill_None;
    }

    /// <summary>
    /// 取消道具技能
    /// </summary>
    public void cancelPropSkill()
    {
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();

        uiPlay.hidePropTime();
        // Passes the skill still stored; _propSkill itself is not reset here.
        _playerCtr.cancelPropSkill(_propSkill);
         
    }

    public void onPlayerJump()
    {
        _playerCtr.PlayerJump();
    }

    public void OnPauseGame()
    {
    }

    /// <summary>
    /// 金币计算
    /// </summary>
    /// <param name="num"></param>
    public void addGold(int num)
    {
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();

        _golds += num;
        uiPlay.updateGlod(_golds);
    }

    /// <summary>
    /// 芯片计算
    /// </summary>
    public void addChip()
    {
        // Chips are not counted while in mecha form or at the cap.
        if (_chips >= _chipsMaxNum || _playerCtr.getIsMecha())
        {
            return;
        }

        _chips += 1;
        // The UI gets a fill fraction of a tenth per chip (7 chips give 0.7) and a timer of -1.
        updateCall((_chips * 0.1f),-1);
    }

    /// <summary>
    /// 刷新招手机甲的数值
    /// </summary>
    /// <param name="num"></param>
    public void updateCall(float num,int timer)
    {
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        uiPlay.updateCall(num,timer);
    }

    /// <summary>
    /// 碰撞到芯片
    /// </summary>
    public void onCollMecha()
    {
        // Needs a full chip count and a living player; it then resets the count, summons the
        // mecha, drops any prop skill and makes TuLang leave.
        if (_chips < _chipsMaxNum || _playerCtr._state == PlayerState.PlayerState_Die)
        {
            return;
        }

        // 初始化数值
        _chips = 0;
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        uiPlay.updateCall(_chips, -1);

        _playerCtr.onCallMecha(true);
        cancelPropSkill();
        TuLang.Instance.TuLangExit ();
        _playerCtr.setRotateState(false);
        ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("jijia_show");
    }

    public void onHuoLiYuanZhu()
    {
        GameObject obj = ObreFen.Singleton<ObreFen.ObjPool>.Instance.OnGetObj("HuoLiYuanZhu", "PlayerPrefab/");

        Vector3 pos = this.transform.position;
    }    

    public void onDieLogic()
    {
        // The BaDou role revives automatically, without counting, once per controller lifetime;
        // any other death, or a second BaDou death, opens the revive UI.
        RoleType type = (RoleType)ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetUsedRoleID(0);

        if (type == RoleType.RoleType_BaDou && !_bRevive)
        {
            onRevive(false);
            _bRevive = true;
        }
        else
        {
            CameraFollowTarget.Instance.StopBossShake();
            ObreFen.Singleton<ObreFen.UIManager>.Instance.OpenUI(ObreFen.EnumUIType.UIRevive);
        }

       
    }

    // 道具逻辑
    public void onPropLogic(PropSkill type)
    {
        // Props are ignored in mecha form. Dash props always replace the current skill, and any
        // other prop is ignored while plain PropSkill_Dash is active.
        if (_playerCtr.getIsMecha())
        {
            return;
        }

        if (type == PropSkill.PropSkill_Dash || type == PropSkill.PropSkill_Charactor_Dash)
        {
            setPropSkill(type);
        }
        else
        {
            if (_propSkill == PropSkill.PropSkill_Dash)
            {
                return;
            }

            setPropSkill(type);
        }
    }

    /// <summary>
    /// 本局游戏的任务关卡
    /// </summary>
    public void setTaskResult()
    {
        int mapIndex = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID(0);
        LitJson.JsonData taskId = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.taskID(mapIndex);
        LitJson.JsonData taskConfig = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.task(mapIndex);

        // Three task slots per map. Each slot's "taskId" is a comma list, and the player's
        // progress index chooses one id from it: "4,9,12" with index 1 gives 9.
        for (int i = 0; i < 3; i++)
        {
            int tIndex = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(mapIndex, i);

            string sTaskId = taskId[i]["taskId"].ToString();
            string[] taskIdArray = sTaskId.Split(',');
            if (tIndex >= taskIdArray.Length)
            {
                // Breaking here also skips every later slot, whose flags keep their previous
                // values.
                break;
            }
            int otherId = int.Parse(taskIdArray[tIndex]);   // 取出子任务中的ID 

            int typeId = int.Parse(taskConfig[otherId]["typeid"].ToString());    // 从table中查询任务类型
            int target = int.Parse(taskConfig[otherId]["target"].ToString());    // 从table中查询任务值  

            switch (typeId)
            {
                case 1:
                    // 变形的次数
                    ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i] = _rotateNum >= target ? true : false;
                    break;
                case 2:
                    // 跑酷的距离
                    ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i] = _distance >= target ? true : false;
                    break;
                case 3:
                    // 金币
                    ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i] = _golds >= target ? true : false;
                    break;
                case 4:
                    // 路标获取
                    ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i] = _guidepostNum >= target ? true : false;
                    break;

                // Task types other than 1 to 4 leave this slot's flag unchanged.
                default:
                    break;

            }
        }
    }

    public void isStopGame(bool bStop)
    {
        // Stopping zeroes both speeds; resuming does not restore them.
        m_nStopGame = bStop;
        if (m_nStopGame)
        {
            this._xSpeed = this._ySpeed = 0;
        }
    }

    public void onStartGame()
    {
        isStopGame(false);
        CameraFollowTarget.Instance.SoftSnowChange(2);

        StartCoroutine(BlessingLogic());
    }

    /// <summary>
    /// After 0.2 s, an AddSpeed blessing starts the run with a dash through setPropSkill, so the UI
    /// timer is shown as well.
    /// </summary>
    IEnumerator BlessingLogic()
    {
        yield return new WaitForSeconds(0.2f);

        // 祝福状态开始游戏
        if (ObreFen.Singleton<EntityMgr>.Instance.getPlayer()._blessingType == BlessingType.BlessingType_AddSpeed)
        {
            setPropSkill(PropSkill.PropSkill_Dash);
        }
    }
}
