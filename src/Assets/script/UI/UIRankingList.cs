/*
 * Shows a fixed list of 20 ranking rows for the player's current map, with gold and jewel totals
 * at the top. Start must call InitUI before CreateItemList, because InitUI finds the map-name text
 * and row template. InitData must also run first, because it loads the map JSON that
 * CreateItemList indexes. Each row is a clone of a template whose GameObject name holds its index.
 * RefurbishData and ClickButton parse that name back to read and write per-row "liked" flags kept
 * on the player entity, with at most 10 likes allowed.
 */
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;




public class UIRankingList : UIBase
{
    public Button _closeBtn;
    private GameObject m_nItem;
    private RectTransform m_PanelMoveRectTransform;
    private Text m_nMapName;
    JsonData m_JsonMapsInfo;
    private List<GameObject> m_nItemList = new List<GameObject>();
    /// <summary>
    /// Number of rows. It drives both the clone loop and the scroll panel height.
    /// </summary>
    int m_nTaskListCount = 20;
	int m_CurrSelectedMap = 0;
    private Text m_nTexGoldCount;
    private Text m_nTexJewelCount;
    // Use this for initialization
    void Start()
    {
        InitUI();
        InitData();
        CreateItemList();

        if (null != _closeBtn)
        {
            _closeBtn.onClick.AddListener(onCloseBtn);
        }
    }

    void InitCamera()
    {
        GameObject subCamer = null;

        subCamer = GlobalConsts.GetMainCameraGameObject();

        gameObject.GetComponent<Canvas>().worldCamera = subCamer .GetComponent<Camera>();

        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
        InitCamera();
    }

    protected override void OnLoadData()
    {
    }

    void onCloseBtn()
    {
        UIManager.Instance.CloseUI(EnumUIType.UIRankingList);
    }

    void InitData()
    {
        m_JsonMapsInfo = JsonConfigManager.Instance.mapsInfo();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    void InitUI()
    {
        m_nMapName = gameObject.transform.Find("ImageBg/Center/MapName").GetComponent<Text>();

        m_nItem = gameObject.transform.Find("ImageBg/Center/MaskImage/PanelMove/Item").gameObject;

        m_PanelMoveRectTransform = gameObject.transform.Find("ImageBg/Center/MaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
        // Each row takes 93 units, so 20 rows make the moving panel 93*20 = 1860 tall.
        m_PanelMoveRectTransform.sizeDelta = new Vector2(1100,93*m_nTaskListCount);

        InitGoldJewelUI();
    }

    void InitGoldJewelUI()
	{
		m_nTexGoldCount = gameObject.transform.Find("ImageBg/Top/TitalImage/AddGold/TextCount").gameObject.GetComponent<Text>();;
        m_nTexJewelCount = gameObject.transform.Find("ImageBg/Top/TitalImage/AddJewel/TextCount").gameObject.GetComponent<Text>();;
        initGoldJewelData();
	}

	void initGoldJewelData()
	{
		m_nTexGoldCount.text = EntityMgr.Instance.getPlayer().m_nGameGoldCount.ToString();
		m_nTexJewelCount.text = EntityMgr.Instance.getPlayer().m_nGameJewelCount.ToString();
	}

    void CreateItemList()
    {

        m_CurrSelectedMap = EntityMgr.Instance.getPlayer().GetGameMapID();
        // Uses the player's current map id as an index into the maps JSON, so InitData must
        // already have loaded it.
        m_nMapName.text = m_JsonMapsInfo[m_CurrSelectedMap]["mapname"].ToString();
        for (int idx = 0; idx < m_nTaskListCount; ++idx)
        {
            GameObject item = Instantiate(m_nItem);
            // The index is stored as the object name. The click handler and RefurbishData recover
            // it with int.Parse.
            item.name = idx.ToString();
            item.transform.parent = m_nItem.transform.parent;
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            // Rows stack downward 93 units apart; for example, row 3 sits at y = -279.
            item.transform.localPosition = new Vector3(0, -idx * 93, 0);

            m_nItemList.Add(item);

            Button button = item.transform.Find("Button").GetComponent<Button>();
            // The delegate captures this iteration's item, so each button reports its own row.
            button.onClick.AddListener(delegate ()
            {
                int index = int.Parse(item.name);
                ClickButton(item);
            });
        }
        RefurbishData();
    }

    void RefurbishData()
    {

        // Rebuilds every row from player state each call. The button is hidden for rows already
        // liked and shown otherwise.
        foreach (GameObject item in m_nItemList)
        {
            int index = int.Parse(item.name);
            Text text = item.transform.Find("Button/Text").gameObject.GetComponent<Text>();
            text.text = "点赞";
            GameObject gobj = item.transform.Find("Button").gameObject;
            int nIsClickGood = EntityMgr.Instance.getPlayer().GetIsClickGood(index);
            if (nIsClickGood == 1)
            {
                gobj.SetActive(false);
            }
            else
            {
                gobj.SetActive(true);
            }

            Image image = item.transform.Find("Head").gameObject.GetComponent<Image>();
            Text texts =item.transform.Find("Ranking").gameObject.GetComponent<Text>();
            // The first three rows (index 0 to 2) show medal sprites numbered 1 to 3 and hide the
            // rank text. Later rows hide the image and show index+1; for example, index 5 shows
            // "6".
            if (index < 3)
            {
                // This Sprite only supplies the Type argument for Resources.Load, whose result
                // replaces it.
                Sprite sprite = new Sprite();
				sprite = Resources.Load("Textures/paihangbang/paihangbang_jianpai_" + (index + 1), sprite.GetType()) as Sprite;
                image.sprite = sprite;
                texts.gameObject.SetActive(false);
            }
            else
            {
                image.gameObject.SetActive(false);
                texts.text = (index + 1).ToString();
                texts.gameObject.SetActive(true);
            }
        }
    }

    public void MyRankingButton()
    {
        Debug.Log("Click Me");
    }

    private void ClickButton(GameObject item)
    {
        int nClickGoodedCount = 0;//已点赞的个数
        // Counts likes across all 20 rows from player storage on every click, not from the visible
        // buttons.
        for (int i = 0; i < m_nTaskListCount; ++i)
        {
            int nIsClickGood = EntityMgr.Instance.getPlayer().GetIsClickGood(i);
            if (nIsClickGood == 1)
            {
                nClickGoodedCount = nClickGoodedCount + 1;
            }
        }

        // Below 10 likes the clicked row is marked and the list redrawn. At 10 or more, UIWindow
        // opens with arguments 4,0 instead and nothing is stored.
        if (nClickGoodedCount < 10)
        {
            int index = int.Parse(item.name);
            EntityMgr.Instance.getPlayer().SetIsClickGood(index, 1);
            RefurbishData();
        }
        else
        {
            UIManager.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(),4,0);
        }
    }

    public void InToGoldStore() { 
        UIManager.Instance.OpenUI(EnumUIType.UIStore, GetUIType(),0,1,1);
    }

    public void InToJewelStore()
    {
        // Same call as InToGoldStore except that the final argument is 2 instead of 1.
        UIManager.Instance.OpenUI(EnumUIType.UIStore, GetUIType(), 0, 1, 2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // 重写
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIRankingList;
    }


    void onYesCallBack()
    {
        Debug.Log("onYesCallBack");
    }

    void onCancelCallBack()
    {
        Debug.Log("onCancelCallBack");
    }

    public void ClickMe()
    {
        Debug.Log("ClickMe");
    }

}
