/*
 * Shows the end-of-run settlement panel. Each time the panel is enabled it binds its canvas to the
 * main camera and settles the level's task results. It then turns the run's score, golds and hit
 * counts into a total score and a gold reward, applying role, board and blessing bonuses, stores
 * both on the player, updates the high score and spawns the chosen role's animated model. The
 * restart and home buttons either start an SDK payment, when the purchase toggle is on and the
 * offer is still unbought, or resume time and move on to the blessing or load screen.
 */
using UnityEngine;
using System.Collections;
using ObreFen;
using UnityEngine.UI;
using System;
using Spine.Unity;

public class UISettlement : UIBase {

    public Text _distance;
    public Text _disScore;
    public Text _roleScore;//角色加成基础分数
    public Text _boardScore;//滑板加成基础分数
    public Text _benisonScore;//祝福加成基础分数
    public Text _scoreTotal;//总分数
    public Text _crystaNum;

    public Text _roleNum;//角色加成数量钻石
    public Text _boardNum;//滑板加成数量钻石
    public Text _scoreNum;//分数转换数量钻石
    public Text _benisonNum;//祝福需层数量钻石

    public Text _yunshucheNum;//碰到运输车数量
    public Text _tulangNum;//碰到土狼数量
    public Text _totalNum;//总数量

    public Text _HiScore;//最高分

    public GameObject _skObj;
    /// <summary>
    /// Indexed by the numeric RoleType value, so the array order must match the enum values.
    /// </summary>
    public GameObject[] _RolesObj;
    private SkeletonAnimation _skRole;
    /// <summary>
    /// Kept so that a later enable can destroy the previously spawned model before creating a new
    /// one.
    /// </summary>
    private GameObject _roleObj;

    private GameModel _gameModel;
    /// <summary>
    /// Container whose child named "ToggleBig" holds the purchase Toggle read by both click
    /// handlers.
    /// </summary>
    public GameObject _ToggleBig;

    void Start()
    {
        
    }

    private void InitCamera()
    {
        GameObject cameraObject = GlobalConsts.GetMainCameraGameObject();
        this.gameObject.GetComponent<Canvas>().worldCamera = cameraObject.GetComponent<Camera>();
        // In a camera render mode, this puts the canvas 20 units in front of the main camera.
        this.gameObject.GetComponent<Canvas>().planeDistance = 20;
    }

    /// <summary>
    /// Runs on every show, so the rewards are recalculated and handed to the player again each time
    /// the panel is re-enabled.
    /// </summary>
    void OnEnable()
    {
        InitCamera();
        // Task results are settled before InitUI reads and displays the level figures.
        InitData();
        InitUI();

        _gameModel = Singleton<GameModel>.Instance;
        InitRedVersionBtn();
    }

    private void InitRedVersionBtn()
    {
        // The offer appears only while switch slot 2 is 1 and purchase flag 2 is still 0.
        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[2] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(2) == 0)
        {
            _ToggleBig.SetActive(true);
            _ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            // Unchecked before hiding, so the click handlers' isOn test skips payment.
            _ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn = false;
            _ToggleBig.SetActive(false);
        }
    }

    /// <summary>
    /// Waits 0.02 seconds, then adds a ScaleIn effect to the object named "ImageBg", with an empty
    /// completion callback.
    /// </summary>
    IEnumerator UIScale()
    {
        
        yield return new WaitForSeconds(0.02f);
        GameObject imageBg = GameObject.Find("ImageBg");
        ScaleIn scale = imageBg.AddComponent(typeof(ScaleIn)) as ScaleIn;
        scale.ActionCall = () =>
        {
        };
    }
    protected override void OnLoadData()
    {
        SoundMgr.Instance.SoundPlay("ui_show",false,1);
    }

    private void onCloseBtn()
    {
        SoundMgr.Instance.SoundPlay("ui_close",false,1);
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UISettlement);
    }

    private void InitData()
    {
        SingletonMono<LevelController>.Instance.setTaskResult();
    }

    private void InitUI()
    {
        _distance.text = SingletonMono<LevelController>.Instance._distance.ToString() + "米";
        _disScore.text = SingletonMono<LevelController>.Instance._score.ToString();
        _crystaNum.text = SingletonMono<LevelController>.Instance._golds.ToString();
        _yunshucheNum.text = SingletonMono<LevelController>.Instance._hitYunShuChe.ToString();
        _tulangNum.text = SingletonMono<LevelController>.Instance._hitTuLang.ToString();

        int roneNum = 0;
        int golneNum = 0;
        RoleType rType = (RoleType)Singleton<EntityMgr>.Instance.getPlayer().GetUsedRoleID(0);
        if (rType == RoleType.RoleType_BenShe)
        {
            // The float product is truncated toward zero: a score of 1234 gives 123.4, shown as
            // 123.
            roneNum = (int)(SingletonMono<LevelController>.Instance._score * 0.1f);
        }
        else if (rType == RoleType.RoleType_GaiLi)
        {
            golneNum = (int)(SingletonMono<LevelController>.Instance._golds * 0.1f);
        }

        int boardNum = 0;
        int boardGolnum = 0;
        BoardType bType = (BoardType)Singleton<EntityMgr>.Instance.getPlayer().GetUsedSkidID(0);
        if (bType == BoardType.BoardType_guangjun)
        {
            boardNum = (int)(SingletonMono<LevelController>.Instance._score * 0.05f);
        }
        else if (bType == BoardType.BoardType_caijue)
        {
            // Golds of 57 give 2.85, truncated to 2.
            boardGolnum = (int)(SingletonMono<LevelController>.Instance._golds * 0.05f);
        }
        else if (bType == BoardType.BoardType_shenzhizi)
        {
            // This board takes both 5% bonuses, so a score of 1234 with 57 golds gives 61 and 2.
            boardNum = (int)(SingletonMono<LevelController>.Instance._score * 0.05f);
            boardGolnum = (int)(SingletonMono<LevelController>.Instance._golds * 0.05f);
        }
        int benisonNum = 0;
        int benisonGolNum = 0;
        if (Singleton<EntityMgr>.Instance.getPlayer()._blessingType == BlessingType.BlessingType_DoubleScore)
        {
            // The full score is added again, doubling it. DoubleJewel does the same with golds.
            benisonNum = SingletonMono<LevelController>.Instance._score;
        }
        else if (Singleton<EntityMgr>.Instance.getPlayer()._blessingType == BlessingType.BlessingType_DoubleJewel)
        {
            benisonGolNum = SingletonMono<LevelController>.Instance._golds;
        }
        

        // Each hit counts as one point. For example, score 1000, hits 3 and 2, BenShe 100,
        // guangjun 50 and DoubleScore 1000 give 2155.
        int result = SingletonMono<LevelController>.Instance._score + SingletonMono<LevelController>.Instance._hitYunShuChe + SingletonMono<LevelController>.Instance._hitTuLang + roneNum + boardNum+ benisonNum;

        // Integer division: 2155 gives 21, and any total under 100 gives 0.
        int scoreNum = result / 100;
        // For example, 57 golds plus 21 from the score, with no other bonuses, gives a reward of
        // 78.
        int gewlNum = SingletonMono<LevelController>.Instance._golds + scoreNum + golneNum + boardGolnum + benisonGolNum;
        _roleScore.text = roneNum.ToString();
        _boardScore.text = boardNum.ToString();
        _benisonScore.text = benisonNum.ToString();
        _scoreTotal.text = result.ToString();

        _roleNum.text = golneNum.ToString();
        _boardNum.text = boardGolnum.ToString();
        _scoreNum.text = scoreNum.ToString();
        _benisonNum.text = benisonGolNum.ToString();
        _totalNum.text = gewlNum.ToString();

        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(gewlNum);
        Singleton<EntityMgr>.Instance.getPlayer().m_nGameCurrScore = result;

        int curhs = Singleton<EntityMgr>.Instance.getPlayer().m_nGameHiScore;

        // The comparison is strict, so a tie keeps and shows the stored high score.
        if (result > curhs)
        {
            Singleton<EntityMgr>.Instance.getPlayer().SetGameHiScore(result);
            _HiScore.text = result.ToString();
        }
        else
        {
            _HiScore.text = curhs.ToString();
        }
        if (_roleObj != null)
        {
            UnityEngine.Object.Destroy(_roleObj);
        }
        _roleObj = UnityEngine.Object.Instantiate(_RolesObj[(int)rType], _RolesObj[(int)rType].transform.position, Quaternion.identity);
        _roleObj.name = "CenterRole" + (int)rType;
        // Setting the parent keeps the world position, so the local position reset below is what
        // centres the model on _skObj.
        _roleObj.transform.parent = _skObj.transform;
        _roleObj.transform.localScale = new Vector3(90, 90, 90);
        _roleObj.transform.localPosition = new Vector3(0, 0, 0);
        _skRole = _roleObj.GetComponent <SkeletonAnimation>();
        // When the one-shot animation on track 0 finishes, all tracks are cleared and "idle" loops
        // on track 1. The handler is attached to each new model's own state.
        _skRole.state.Complete += 
            delegate(Spine.TrackEntry trackEntry)
            {
                if(trackEntry.TrackIndex==0)
                {     
                    _skRole.state.ClearTracks();
                    _skRole.state.SetAnimation(1, "idle",true);
                }

            };
         _skRole.state.SetAnimation(0, "idle_gexing", false);
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UISettlement;
    }

    //RestartBtn
    public void ClickRestart()
    {
        SoundMgr.Instance.SoundPlay("ui_click", false, 1);
        // Same gate as InitRedVersionBtn, so payment starts only while the offer still applies.
        if (_ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn && Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[2] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(2) == 0)
        {
            BillingCall();
        }
        else
        {
            // Time is resumed before the panel closes, while the boss animation, the player's body
            // and the level are halted as the blessing panel opens.
            Time.timeScale = 1;
            Singleton<UIManager>.Instance.CloseUI(EnumUIType.UISettlement);
            SingletonMono<BossMonster>.Instance._skBoss.state.TimeScale = 0;

            PlayerController player = GlobalConsts.GetController();
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            SingletonMono<LevelController>.Instance.isStopGame(true);

            // The settlement type is passed as the panel that opened the blessing screen.
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBlessing, GetUIType());
        }
    }

    //CloseBtn
    public void ClickHome()
    {
        SoundMgr.Instance.SoundPlay("ui_click", false, 1);
        if (_ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn && Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[2] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(2) == 0)
        {
            BillingCall();
        }
        else
        {
            Time.timeScale = 1;
            SingletonMono<LevelController>.Instance.isStopGame(true);
            // The restart flag is cleared before every other panel closes and the load screen
            // opens.
            Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = false;
            Singleton<UIManager>.Instance.OpenUICloseOthers(EnumUIType.UILoad);
        }
    }

    private void BillingCall()
    {
        // A failed payment changes nothing, so the toggle stays on and the next click starts
        // payment again.
        SDKMgr.Instance.Pay("16", (strID, bSucc) =>
        {
            Debug.Log("BillingResult = " + bSucc.ToString());
            if (bSucc == true)
            {
                SoundMgr.Instance.SoundPlay("effect_buyDiamonds",false,1);
                switch (strID)
                {
                    case "16":
                        BuyProp_Gold();
                        // Marking the offer bought and refreshing the toggle hides it, so the next
                        // click takes the normal path.
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(2, 1);
                        InitRedVersionBtn();
                        break;

                    default:
                        break;
                }
            }
        });
    }

    private void BuyProp_Gold()
    {
        // Passes fixed amounts to the player setters: 20 of each item, 20000 gold and 500 jewels.
        Singleton<EntityMgr>.Instance.getPlayer().SetPropDashCount(20);
        Singleton<EntityMgr>.Instance.getPlayer().SetRoleDaoDanCount(20);
        Singleton<EntityMgr>.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(20);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(20000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(500);
    }
}
