/*
 * Drives the settlement panel shown after play, which moves stars for finished tasks into a row of
 * level-progress slots and can level the player up. On enable it points the canvas at the main
 * camera, loads the level table and the current map's task tables, sets up the buttons and the
 * award icons, builds one star slot per exp point of the current level plus three task rows, and
 * then starts the star animation coroutine. Each star flight ends in onMoveComplete, which raises
 * the player's finished-task count; when that count reaches the level's exp, a level-up sequence
 * grants the award, resets the count and rebuilds the slots. Slot and row objects are named by
 * their list index, and that name is parsed back as their ID everywhere.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using ObreFen;

public class UITaskSettlement : UIBase
{
    public GameObject m_BtnRestart = null;

    public GameObject m_BtnHome = null;


    public GameObject m_GoldObj = null;
    public GameObject m_JewelObj = null;
    public GameObject m_PowerObj = null;

    public Text m_TextTitle = null;

    private int m_AwardGoldCount = 0;
    private int[] m_AwardCount = new int[3];

    private int m_nCurrMap;
    private int m_nPlayerLevel;

    private GameObject m_nShowStarItem;

    private JsonData m_JsonPlayerLevelInfo;

    private List<GameObject> m_ShowStarItem = new List<GameObject>();

    private GameObject m_nShowTaskItem;

    private GameObject m_nLevelUp;

    private List<GameObject> m_ShowTaskItem = new List<GameObject>();

    private JsonData m_JsonTask;

    private JsonData m_JsonTaskID;

    private int m_SelectTaskID;

    private int m_nMoveIndex;

    private bool m_bInType;

    void OnEnable()
    {
        // The order matters: InitAward indexes m_JsonPlayerLevelInfo, loaded in InitData, by
        // m_nPlayerLevel, which InitUI sets.
        InitCamera();
        InitData();
        InitUI();
        InitAward();
        CreateList();
    }

    void Start()
    {
      
    }

    private void InitCamera()
    {
        GameObject obj = GlobalConsts.GetMainCameraGameObject();
        this.gameObject.GetComponent<Canvas>().worldCamera = obj.GetComponent<Camera>();
        this.gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    private void CreateList()
    {
        m_nCurrMap = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID(0);

        ShowGoalStarItemList();

        ShowTaskItemList();

        StartCoroutine(TaskStarMove());
    }

    protected override void OnLoadData()
    {

    }

    void onCloseBtn()
    {
        ClearTaskData();
        ClearStarData();

        UIManager.Instance.CloseUI(EnumUIType.UITaskSettlement);
    }

    private void InitData()
    {
        m_nCurrMap = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID(0);
        m_JsonPlayerLevelInfo = Singleton<JsonConfigManager>.Instance.playerLevelInfo();
        m_JsonTask = Singleton<JsonConfigManager>.Instance.task(m_nCurrMap);
        m_JsonTaskID = Singleton<JsonConfigManager>.Instance.taskID(m_nCurrMap);

        // The first UIManager parameter must parse as a bool, or bool.Parse throws; it decides
        // whether the panel closes itself after the animation or shows its buttons. The shared
        // parameter list is cleared once it has been read.
        m_bInType = bool.Parse(GetCallFunUI()[0]);
        UIManager.Instance.ClearParams();
    }

    private void InitUI()
    {
        m_nShowTaskItem = this.gameObject.transform.Find("ImageBg/Center/TaskItem").gameObject;
        m_nShowStarItem = this.gameObject.transform.Find("ImageBg/Center/StarBack").gameObject;
        m_nLevelUp = this.gameObject.transform.Find("ImageBg/Center/Tip").gameObject;

        m_nPlayerLevel = Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);
        m_nLevelUp.GetComponent<Text>().text = "你当前等级是 " + m_nPlayerLevel + " 级";
        m_TextTitle.text = "升到下一级你将获得：";

        // The buttons stay hidden while any of the three tasks is flagged as finished;
        // moveComplete shows them again when the panel does not close itself.
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i])
            {
                m_BtnRestart.SetActive(false);
                m_BtnHome.SetActive(false);
                break;
            }
        }

        if (!Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[0] &&
            !Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[1] &&
            !Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[2])
        {
            m_BtnRestart.SetActive(true);
            m_BtnHome.SetActive(true);
        }
    }

    private void InitAward()
    {
        // Uses the level table row for the current level; its gold award is kept in
        // m_AwardGoldCount for PlayerLevelUp.
        string gold = m_JsonPlayerLevelInfo[m_nPlayerLevel]["awardgold"].ToString();
        m_AwardGoldCount = int.Parse(gold);
        m_GoldObj.transform.Find("Count").GetComponent<Text>().text = "x" + gold;

        // The prop award holds two "id,count" groups split by '|', and a value without '|' throws
        // here. For example, "0,2|-1,3" gives the first icon id 0 with m_AwardCount[0] = 2, and
        // the second icon id -1 with m_AwardCount[2] = 3.
        string drug = m_JsonPlayerLevelInfo[m_nPlayerLevel]["awardprop"].ToString();
        string[] drugArr = drug.Split('|');
        string[] driveDashArr = drugArr[0].Split(',');
        string[] power = drugArr[1].Split(',');

        int driveDashArrID = int.Parse(driveDashArr[0]);
        int driveDashArrCount = int.Parse(driveDashArr[1]);
        int power1 = int.Parse(power[0]);
        int power1Count = int.Parse(power[1]);

        m_AwardCount[0] = 0;
        m_AwardCount[1] = 0;
        m_AwardCount[2] = 0;

        string resourceJewel = "Textures/Shop/shop_chongci";
        if (driveDashArrID == 0)
        {
            resourceJewel = "Textures/Shop/shop_chongci";
            m_AwardCount[0] = driveDashArrCount;
        }
        else if (driveDashArrID == 1)
        {
            resourceJewel = "Textures/Shop/shop_hudun";
            m_AwardCount[1] = driveDashArrCount;
        }

        // The new Sprite only supplies the type for Resources.Load; an asset missing at that path
        // yields a null sprite.
        Sprite icon2 = new Sprite();
        icon2 = Resources.Load(resourceJewel, icon2.GetType()) as Sprite;
        m_JewelObj.GetComponent<Image>().sprite = icon2;
        m_JewelObj.transform.Find("Count").GetComponent<Text>().text = "x" + driveDashArrCount;


        // A second-group id of 1 uses a 50x50 icon and stores its count in slot 1, and -1 uses a
        // 39x39 icon and slot 2. Any other id keeps the default path and size and records no
        // count, though the label still shows it.
        string resourcePower = "Textures/Shop/shop_hudun";
        if (power1 == 1)
        {
            resourcePower = "Textures/Shop/shop_hudun";
            m_PowerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 50);
            m_AwardCount[1] = power1Count;
        }
        else if (power1 == -1)
        {
            resourcePower = "Textures/renwu_jiesuan/renwu_jiesuan_beilv";
            m_PowerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(39, 39);
            m_AwardCount[2] = power1Count;
        }

        Sprite icon3 = new Sprite();
        icon3 = Resources.Load(resourcePower, icon3.GetType()) as Sprite;
        m_PowerObj.GetComponent<Image>().sprite = icon3;
        m_PowerObj.transform.Find("Count").GetComponent<Text>().text = "x" + power1Count;
    }

    private void ShowGoalStarItemList()
    {
        // Destroys slots from an earlier build, because this runs again after each level-up.
        ClearStarData();

        m_nPlayerLevel = Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);
        // The level's exp value is the number of star slots, and so the number of finished tasks
        // needed to level up.
        int haveEXP = int.Parse(m_JsonPlayerLevelInfo[m_nPlayerLevel]["exp"].ToString());

        for (int i = 0; i < haveEXP; i++)
        {
            GameObject nShowStarItem = Instantiate(m_nShowStarItem);
            nShowStarItem.name = i.ToString();
            nShowStarItem.transform.SetParent(m_nShowStarItem.transform.parent);
            nShowStarItem.transform.localEulerAngles = Vector3.zero;
            nShowStarItem.transform.localScale = Vector3.one;
            GameObject starOn = nShowStarItem.transform.Find("Star").gameObject;
            starOn.SetActive(false);

            nShowStarItem.SetActive(true);
            // Slots sit 90 units apart at y 130. With 4 slots the offset is -90 - 45 = -135, so x
            // is -135, -45, 45 and 135.
            nShowStarItem.transform.localPosition = new Vector3(-90 - ((haveEXP / 4) * 45) + i * 90, 130, 0);
            m_ShowStarItem.Add(nShowStarItem);
        }

        RefurbishStarData();
    }

    private void ClearStarData()
    {
        foreach (var starItem in m_ShowStarItem)
        {
            Destroy(starItem);
        }

        m_ShowStarItem.Clear();
    }

    private void RefurbishStarData()
    {
        // Lights every slot whose index is below the finished-task count; a count of 2 lights
        // slots 0 and 1.
        int makeTaskCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);


        foreach (var starItem in m_ShowStarItem)
        {
            int ID = int.Parse(starItem.name);
            GameObject Star = starItem.transform.Find("Star").gameObject;

            if (ID < makeTaskCount)
            {
                Star.SetActive(true);
            }
            else
            {
                Star.SetActive(false);
            }
        }
    }

    private void ClearTaskData()
    {
        foreach (var taskItem in m_ShowTaskItem)
        {
            Destroy(taskItem);
        }

        m_ShowTaskItem.Clear();
    }

    /// <summary>
    /// Builds one row for each of the three task-list flags. A row's star shows while its flag is
    /// set.
    /// </summary>
    private void ShowTaskItemList()
    {
        ClearTaskData();

        for (int i = 0; i < 3; i++)
        {
            GameObject nShowTaskItem = Instantiate(m_nShowTaskItem);
            nShowTaskItem.name = i.ToString();
            nShowTaskItem.transform.SetParent(m_nShowTaskItem.transform.parent);
            nShowTaskItem.transform.localEulerAngles = Vector3.zero;
            nShowTaskItem.transform.localScale = Vector3.one;

            bool taskListType = Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[i];
            GameObject star = nShowTaskItem.transform.Find("Star").gameObject;

            if (taskListType)
            {
                star.SetActive(true);
            }
            else
            {
                star.SetActive(false);
            }

            nShowTaskItem.SetActive(true);
            // Rows stack downward 32 units apart: y is -60, -92 and -124.
            nShowTaskItem.transform.localPosition = new Vector3(-200, -60 - i * 32, -10);
            m_ShowTaskItem.Add(nShowTaskItem);
        }

        InitTaskData();
        InitTaskStarData();
    }

    private void InitTaskData()
    {
        foreach (var taskItem in m_ShowTaskItem)
        {
            int ID = int.Parse(taskItem.name);

            // GetTasksData gives the position, within this row's comma-separated taskId list, of
            // the task to show. For example, with "3,7,9" and position 1, the row shows task 7's
            // info. A position past the end shows the completion text instead. m_SelectTaskID ends
            // up holding the last row's task.
            int selectID = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(m_nCurrMap, ID);
            string taskIDStr = m_JsonTaskID[ID]["taskId"].ToString();
            string[] IDArr = taskIDStr.Split(',');

            if (selectID < IDArr.Length)
            {
                m_SelectTaskID = int.Parse(IDArr[selectID]);
                Text taskInfo = taskItem.transform.Find("TaskInfo").GetComponent<Text>();
                taskInfo.text = m_JsonTask[m_SelectTaskID]["info"].ToString();
            }
            else
            {
                Text taskInfo = taskItem.transform.Find("TaskInfo").GetComponent<Text>();
                taskInfo.text = "任务已完成";
            }
        }
    }

    private void InitTaskStarData()
    {
        foreach (var taskItem in m_ShowTaskItem)
        {
            int ID = int.Parse(taskItem.name);
            bool taskListType = Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[ID];
            GameObject star = taskItem.transform.Find("Star").gameObject;

            if (taskListType)
            {
                star.SetActive(true);
            }
            else
            {
                star.SetActive(false);
            }
        }
    }

    private void TaskData()
    {
         
    }

    /// <summary>
    /// After one second, each flagged row's star flies to the slot whose index equals the current
    /// finished-task count, which is the first unlit slot. If no slot matches, the target stays
    /// (0,0). The row is then recorded through SetTasksData and its flag cleared, so it will not
    /// fly again. The one-second wait between flights outlasts the 0.3 s tween, so onMoveComplete
    /// has already raised the count before the next target is chosen.
    /// </summary>
    private IEnumerator TaskStarMove()
    {
        yield return new WaitForSeconds(1.0f);

        foreach (var taskItem in m_ShowTaskItem)
        {
            int ID = int.Parse(taskItem.name);
            bool taskListType = Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[ID];
            GameObject star = taskItem.transform.Find("Star").gameObject;

            if (taskListType)
            {
                int haveEXP = int.Parse(m_JsonPlayerLevelInfo[m_nPlayerLevel]["exp"].ToString());
                int makedTaskCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);

                Vector2 starPos = Vector2.zero;
                foreach (var starItem in m_ShowStarItem)
                {
                    int sID = int.Parse(starItem.name);

                    if (makedTaskCount == sID)
                    {
                        starPos.x = starItem.transform.position.x;
                        starPos.y = starItem.transform.position.y;
                    }
                }

                iTween.MoveTo(star, iTween.Hash("x", starPos.x, "y", starPos.y, "time", 0.3, "easeType", "linear", "oncomplete", "onMoveComplete", "oncompletetarget", this.gameObject));
                iTween.ScaleTo(star, iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", 0.4));
                m_nMoveIndex = ID;

                Singleton<EntityMgr>.Instance.getPlayer().SetTasksData(m_nCurrMap, ID, 1);
                Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[ID] = false;

                yield return new WaitForSeconds(1.0f);
            }
        }

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// iTween calls this by name on this object when a star flight ends. The particle plays before
    /// the count rises, so it fires on the slot the star just reached. If exp is 3 and the count
    /// goes from 2 to 3, the level-up path is taken.
    /// </summary>
    void onMoveComplete()
    {
        ParticlePlay();

        int makedTaskCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);
        Singleton<EntityMgr>.Instance.getPlayer().SetMakedTaskCount(makedTaskCount + 1);

        makedTaskCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);

        m_nPlayerLevel = Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);

        int haveEXP = int.Parse(m_JsonPlayerLevelInfo[m_nPlayerLevel]["exp"].ToString());

        if (makedTaskCount >= haveEXP)
        {
            StartCoroutine(moveComplete(true));
        }
        else
        {
            StartCoroutine(moveComplete(false));
        }
    }

    /// <summary>
    /// On level-up, all slots are lit first, then after 0.5 s showStarMove starts the bounce, whose
    /// callback levels up and rebuilds the slots. Either way a task-list update event is posted for
    /// the current map, and the display refreshes. After 3.5 s the panel closes itself or shows its
    /// buttons, depending on m_bInType.
    /// </summary>
    private IEnumerator moveComplete(bool type)
    {
        if (type)
        {
            RefurbishStarData();
            InitTaskData();

            yield return new WaitForSeconds(0.5f);

            showStarMove();
        }


        EventReTaskList reTaskList = new EventReTaskList();
        reTaskList.MapID = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID(0);
        NotificationCenter.Get().PostDispatchEvent((uint)NotifyID.UPDATE_TASKLIST, reTaskList);

        RefurbishStarData();
        InitTaskData();
        InitTaskStarData();

        yield return new WaitForSeconds(3.5f);

        if (m_bInType)
        {
            onCloseBtn();
        }
        else
        {
            m_BtnRestart.SetActive(true);
            m_BtnHome.SetActive(true);
        }
    }

    /// <summary>
    /// Each lit star moves up by 1. Only slot 0's tween carries the starMoveComplete callback, so
    /// the level-up runs once rather than once per slot.
    /// </summary>
    private void showStarMove()
    {
        foreach (var starItem in m_ShowStarItem)
        {
            int ID = int.Parse(starItem.name);
            GameObject Star = starItem.transform.Find("Star").gameObject;

            if (ID == 0)
            {
                iTween.MoveBy(Star, iTween.Hash("x", 0, "y", 1f, "time", 0.05, "easeType", "linear", "oncomplete", "starMoveComplete", "oncompletetarget", this.gameObject));
            }
            else
            {
                iTween.MoveBy(Star, iTween.Hash("x", 0, "y", 1f, "time", 0.015, "easeType", "linear"));
            }
        }
    }

    /// <summary>
    /// The level changes before ShowGoalStarItemList reads it again, so the rebuilt slot count
    /// comes from the new level's exp. The count is reset to 0 so that every new slot starts unlit.
    /// </summary>
    void starMoveComplete()
    {

        PlayerLevelUp();
        Singleton<EntityMgr>.Instance.getPlayer().SetMakedTaskCount(0);

        ShowGoalStarItemList();
    }

    /// <summary>
    /// Passes 1 to SetPlayerLevel and reads the resulting level back for the text. It then applies
    /// the gold and slot-0 prop awards stored by InitAward and posts a currency update. UIUpMecha
    /// passes negative prices to the same gold setter.
    /// </summary>
    private void PlayerLevelUp()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetPlayerLevel(1);

        int level = Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);

        m_nLevelUp.GetComponent<Text>().text = "恭喜你升级到 " + level + " 级";
        m_TextTitle.text = "恭喜你获得：";

        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(m_AwardGoldCount);
        Singleton<EntityMgr>.Instance.getPlayer().SetPropDashCount(m_AwardCount[0]);

        NotificationCenter.Get().PostDispatchEvent((uint)NotifyID.UPDATA_CURRENCY);


        for (int i = 1; i < 4; i++)
        {
            // Plays the children named Particle1 to Particle3 under the level text object.
            m_nLevelUp.transform.FindChild("Particle" + i).gameObject.GetComponent<ParticleSystem>().Play();
        }
    }

    private void ParticlePlay()
    {
        foreach (var starItem in m_ShowStarItem)
        {
            int ID = int.Parse(starItem.name);
            // Reads the count before onMoveComplete raises it, which matches the slot the star
            // just landed on.
            int makedTaskCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);
            
            if (ID == makedTaskCount)
            {
                starItem.transform.FindChild("Particle").gameObject.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    /// <summary>
    /// Closes this panel, stops the boss animation, freezes the player's Rigidbody2D and flags the
    /// game as stopped. It then resets Time.timeScale to 1 and opens UIBlessing, passing this UI
    /// type as its parameter.
    /// </summary>
    public void ClickRestart()
    {
        UIManager.Instance.CloseUI(EnumUIType.UITaskSettlement);

        BossMonster.Instance._skBoss.state.TimeScale = 0.0f;
        PlayerController _con = GlobalConsts.GetController();
        _con.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        LevelController.Instance.m_nStopGame = true;
        Time.timeScale = 1.0f;
  
        UIManager.Instance.OpenUI(EnumUIType.UIBlessing, GetUIType());
    }

    /// <summary>
    /// Resets Time.timeScale, stops the level and clears the player's restart flag, then opens the
    /// load screen and closes every other UI.
    /// </summary>
    public void ClickHome()
    {
        Time.timeScale = 1.0f;
        LevelController.Instance.isStopGame(true);
        Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = false;

        UIManager.Instance.OpenUICloseOthers(EnumUIType.UILoad);
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UITaskSettlement;
    }

    /// <summary>
    /// Returns UIManager's shared parameter list. Read it before ClearParams empties it.
    /// </summary>
    private List<string> GetCallFunUI()
    {
        return UIManager.Instance.GetParamsList();
    }
}
