/*
 * Shows the player's level summary. Each enable reloads config tables, then fills progress text:
 * tasks done over total, and unlocked over total for roles, mechas, maps and skids. It also builds
 * a row of stars for progress toward the next level and shows that level's rewards. Level rows are
 * 1-based: the current multiplier comes from row level-1, while the star goal and rewards come
 * from row level. At the last level the stars give way to the full text and rewards are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ObreFen;
using LitJson;

public class UIRoleLevel : UIBase
{
    public Button _closeBtn;

    public Text m_RoleLevel;
    public Text m_Task;
    public Text m_Role;
    public Text m_Mecha;
    public Text m_Map;
    public Text m_Skid;
    public Text m_RoleBLv;
    
    public GameObject m_GoldObj;
    public GameObject m_JewelObj;
    public GameObject m_PowerObj;

    public GameObject m_BottomObj;
    public GameObject m_FullText;
    
    /// <summary>
    /// The player level is 1-based: it indexes the level table as level-1 for the current row and
    /// as level for the next.
    /// </summary>
    private int m_nPlayerLevel;

    private JsonData m_JsonPlayerLevelInfo;
    private JsonData m_JsonRoleInfo;
    private JsonData m_JsonMechaInfo;
    private JsonData m_JsonMapsInfo;
    private JsonData m_JsonSkidsInfo;
    private int m_RolesCount;
    private int m_MechasCount;
    private int m_MapsCount;
    private int m_SkidsCount;

    private GameObject m_nShowStarItem;
    private List<GameObject> m_ShowStarItem = new List<GameObject>();

    /// <summary>
    /// Reward amounts by slot, filled in InitAward: [0] from a first-pair index of 0, [1] from
    /// index 1 or prop 1, and [2] from prop -1.
    /// </summary>
    private int[] m_AwardCount = new int[3];
    void Start()
    {
		if (null != _closeBtn)
		{
			_closeBtn.onClick.AddListener(onCloseBtn);
		}
		
    }
	
	private void InitCamera()
	{
		GameObject cameraGameObject = GlobalConsts.GetMainCameraGameObject();
		gameObject.GetComponent<Canvas>().worldCamera = cameraGameObject.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}
        
    /// <summary>
    /// Order matters: InitData loads the tables and the star template that the three steps after it
    /// read.
    /// </summary>
    void OnEnable()
    {
		InitCamera();
		InitData();
        
        ShowGoalStarItemList();
        InitTextData();
        InitAward();
    }
	
	protected override void OnLoadData()
	{
	}
    
	
    void InitData()
    {//等级 任务 角色 机甲 地图 技能
		m_nPlayerLevel = Singleton<EntityMgr>.Instance.getPlayer().GetPlayerLevel(1);
		
        int nCurrTask = 0;
        int nCountTask = 0;
        // Example: two maps with 5 and 4 configured tasks give a total of 9. The done count sums
        // GetTasksData over three slots per map, whatever each map's configured count is.
        for (int i = 0; i < Singleton<JsonConfigManager>.Instance.mapsInfo().Count; i++)
        {
            int nTaskCount = Singleton<JsonConfigManager>.Instance.task(i).Count;
            nCountTask += nTaskCount;
            for (int j = 0; j < 3; j++)
            {
                int nDataTask = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(i, j);

                nCurrTask += nDataTask;
            }
        }
        m_Task.text = nCurrTask.ToString() + "/" + nCountTask.ToString();
        m_JsonPlayerLevelInfo = Singleton<JsonConfigManager>.Instance.playerLevelInfo();
        m_JsonRoleInfo = Singleton<JsonConfigManager>.Instance.roleInfo();
        m_JsonMechaInfo = Singleton<JsonConfigManager>.Instance.mechasInfo();
        m_JsonMapsInfo = Singleton<JsonConfigManager>.Instance.mapsInfo();
        m_JsonSkidsInfo = Singleton<JsonConfigManager>.Instance.skidsInfo();
        m_RolesCount = m_JsonRoleInfo.Count;
        m_MechasCount = m_JsonMechaInfo.Count;
        m_MapsCount = m_JsonMapsInfo.Count;
        m_SkidsCount = m_JsonSkidsInfo.Count;
        
        
		// Template star slot; ShowGoalStarItemList clones it under the same parent.
		m_nShowStarItem = gameObject.transform.Find("ImageBg/Top/StarBack").gameObject;
    }
    
    void InitTextData()
    {
        m_RoleLevel.text = m_nPlayerLevel.ToString();

        int nRoleUnlock = 0;
	    for (int i = 0; i < m_RolesCount; i++)
	    {
	        // Each of the four unlock counts treats a state of 1 as unlocked and checks entries 0
	        // to count-1 of its config table.
	        int nLock = Singleton<EntityMgr>.Instance.getPlayer().GetGameRoleLocked(i);
	        if (1 == nLock)
	            nRoleUnlock +=1;    

        }
        m_Role.text = nRoleUnlock.ToString() + "/" + m_RolesCount.ToString();

        int nMechaUnlock = 0;
		for (int i = 0; i < m_MechasCount; i++)
		{
		    int nLock = Singleton<EntityMgr>.Instance.getPlayer().GetGameMechaLocked(i);
			if (1 == nLock)
				nMechaUnlock += 1;
		}
		m_Mecha.text = nMechaUnlock.ToString() + "/" + m_MechasCount.ToString();
	        
		int nMapUnlock = 0;
		for (int i = 0; i < m_MapsCount; i++)
		{
		    int nLock = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(i);
		    if (1 == nLock)
		        nMapUnlock += 1;    
				
		}
		m_Map.text = nMapUnlock.ToString() + "/" + m_MapsCount.ToString();

        int nSkidUnlock = 0;
	    for (int i = 0; i < m_SkidsCount; i++)
	    {
	        int nLock = Singleton<EntityMgr>.Instance.getPlayer().GetSkidsLocked(i);
	        if (1 == nLock)
	            nSkidUnlock += 1;
	    }
	    m_Skid.text = nSkidUnlock.ToString() + "/" + m_SkidsCount.ToString();

		// Guards the level-1 row; with 10 rows, levels 1 to 10 show a multiplier.
		if (m_nPlayerLevel <= m_JsonPlayerLevelInfo.Count)
            m_RoleBLv.text = "x" + m_JsonPlayerLevelInfo[m_nPlayerLevel - 1]["unlockbeilv"].ToString();

	}
    
    void ShowGoalStarItemList()
    {
		
        ClearStarData();
        // Stars appear only when a next-level row exists; with 10 rows, level 10 shows the full
        // text instead.
        if (m_nPlayerLevel < m_JsonPlayerLevelInfo.Count)
        {
            m_BottomObj.SetActive(true);
            m_FullText.SetActive(false);
            // The next level's "exp" sets the number of stars, and GetMakedTaskCount(0) decides
            // how many are lit.
            int goalCount = int.Parse(m_JsonPlayerLevelInfo[m_nPlayerLevel]["exp"].ToString());
            int currCount = Singleton<EntityMgr>.Instance.getPlayer().GetMakedTaskCount(0);
            for (int i = 0; i  < goalCount; i++)
            {
                GameObject item = Instantiate(m_nShowStarItem);
                item.name = i.ToString(); 
                item.transform.parent = m_nShowStarItem.transform.parent;
                item.transform.localEulerAngles = Vector3.zero;
                item.transform.localScale = Vector3.one;

                GameObject star = item.transform.Find("Star").gameObject;
                if (i < currCount)
                {
                    star.SetActive(true);
                }
                else
                {
                    star.SetActive(false);
                }
                item.SetActive(true);
			    // Stars are 70 apart, and integer division shifts the row left. For goalCount 5:
			    // 5/4 = 1, so x = -55 + 70*i, giving -55, 15, 85, 155, 225.
			    item.transform.localPosition = new Vector3(-20 - (goalCount / 4) * 35 + i * 70 , -47, 0);
                m_ShowStarItem.Add(item);
            }
        }
        else
        {
            m_BottomObj.SetActive(false);
            m_FullText.SetActive(true);

        }

	}
	
	void InitAward()
    {
        // Same bound as the stars: with no next-level row there are no rewards to show.
        if (m_nPlayerLevel >= m_JsonPlayerLevelInfo.Count)
            return;
        string curAwardGold = m_JsonPlayerLevelInfo[m_nPlayerLevel]["awardgold"].ToString(); //奖励金币

        m_GoldObj.transform.Find("Count").GetComponent<Text>().text = "x" + curAwardGold;

        string curAwardProp = m_JsonPlayerLevelInfo[m_nPlayerLevel]["awardprop"].ToString(); //获得道具
	    
	    // awardprop holds two comma pairs split by '|', as "index,count|prop,count". For example,
	    // "0,2|1,3" shows the shop_chongci image x2 and the shop_hudun image x3, and sets
	    // m_AwardCount to {2, 3, 0}.
	    string[] temp = curAwardProp.Split('|');
	    string[] temp1 = temp[0].Split(',');
	    string[] temp2 = temp[1].Split(',');

	    int nIndex = int.Parse(temp1[0]);
	    int nCountJewel = int.Parse(temp1[1]); 	    
	    int nProp = int.Parse(temp2[0]); 	    
	    int nCountProps = int.Parse(temp2[1]);

        m_AwardCount[0] = 0;
        m_AwardCount[1] = 0;
        m_AwardCount[2] = 0;
        
        // An index other than 0 or 1 keeps this default image and stores no count, though the
        // count is still displayed.
        string shopImg = "Textures/Shop/shop_chongci";
        if (nIndex == 0)
        {
            shopImg = "Textures/Shop/shop_chongci";
                m_AwardCount[0] = nCountJewel;
        }
        else if (nIndex == 1)
        {
                shopImg = "Textures/Shop/shop_hudun";
                m_AwardCount[1] = nCountJewel;
        }
	    
	    Sprite sprite = new Sprite();
	    sprite = Resources.Load(shopImg, sprite.GetType()) as Sprite;
	    m_JewelObj.GetComponent<Image>().sprite = sprite;
	    m_JewelObj.transform.Find("Count").GetComponent<Text>().text = "x" + nCountJewel;


	    // prop values other than 1 and -1 keep this image and the current size, and store no
	    // count.
	    string powerImg = "Textures/Shop/shop_hudun";
	    if (nProp == 1)
        {
            powerImg = "Textures/Shop/shop_hudun";
            m_PowerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(50f, 50f);
            // A first-pair index of 1 also writes slot 1, so this value replaces it.
            m_AwardCount[1] = nCountProps;
        }
	    else if (nProp == -1)
	    {
	        powerImg = "Textures/renwu_jiesuan/renwu_jiesuan_beilv";
	        m_PowerObj.GetComponent<RectTransform>().sizeDelta = new Vector2(39f, 39f);
            m_AwardCount[2] = nCountProps;
        }


	    Sprite spriteP = new Sprite();
	    spriteP = Resources.Load(powerImg, spriteP.GetType()) as Sprite;
	    m_PowerObj.GetComponent<Image>().sprite = spriteP;
	    m_PowerObj.transform.Find("Count").GetComponent<Text>().text = "x" + nCountProps;
	}

	/// <summary>
	/// Runs at the start of each star build so that reopening the panel does not stack stars.
	/// </summary>
	void ClearStarData()
    {
        foreach (var item in m_ShowStarItem)
        {
            Destroy(item);
        }
        m_ShowStarItem.Clear();
    }

    void onCloseBtn()
    {
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIRoleLevel);
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIRoleLevel;
    }
    
}
