/*
 * Lets the player pick, buy and equip a skin for one role. On enable it reads the role id from the
 * UI manager's parameters, clears them, and clones a template row for each config skin whose
 * roleid matches. Price, effect text and portrait path go into lists indexed by a per-role skin
 * index, which is also stored as each row's name. m_CurrSelect is the highlighted skin and
 * m_CurrSelected the equipped one. ResetData sets both from the player's saved choice and lays the
 * rows out, ClickButton moves the highlight, and onUseBtn equips or buys with jewels; the gold and
 * jewel counters refresh on ReSetGoldEvent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ObreFen;
using LitJson;

public class UIRoleChange : UIBase
{
	public Button _closeBtn;
	public Button _RoleUseBtn;
	public Text m_nSkinInfo;
	public Image m_RoleImageImg;
	public Image m_UseButtonImgJewel;
	public Text m_Price;
	public Text m_UseTxt;
	
	private Text m_nTexGoldCount;
	private Text m_nTexJewelCount;

	private GameObject mItem;
	/// <summary>
	/// Cloned rows in creation order; their names "0", "1", ... are the indices into the three
	/// parallel lists below.
	/// </summary>
	private List<GameObject> m_RoleSelectListItem = new List<GameObject>();

	private List<int> m_RolesSkinPriceItem = new List<int>();
	private List<string> m_SkinInfoItem = new List<string>();
	private List<string> m_RoleImageItem = new List<string>();

	private int m_RoleCount = 0;
	/// <summary>
	/// Number of skins belonging to m_nInRoleID; ResetData also uses it to size the scroll panel.
	/// </summary>
	private int m_nCurrSkinCount = 0;

	private int m_nInRoleID = 0;

	private int m_CurrSelect;  //当前选择
	private int m_CurrSelected;  //当前已装备

	private JsonData m_JsonRoleSkinInfo = null;
	private RectTransform m_PanelMoveRectTransform;
	
	/// <summary>
	/// Start runs once per component, so the close listener is added a single time while OnEnable
	/// rebuilds the content on each show.
	/// </summary>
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
	
	protected override void OnLoadData()
	{
		
	}
	
	void OnEnable()
	{
		InitCamera();
		
		// The role id must be read before ClearParams below wipes the shared parameter list.
		m_nInRoleID = int.Parse(GetCallFunUI()[1]);
		m_nCurrSkinCount = 0;

		// The lists are emptied here because onCloseBtn destroys the rows but leaves these lists
		// filled.
		m_RoleSelectListItem.Clear();
		m_RolesSkinPriceItem.Clear();
		m_SkinInfoItem.Clear();
		m_RoleImageItem.Clear();

		ObreFen.Singleton<UIManager>.Instance.ClearParams();
		InitUI();
		// InitUI must run first: ShowItemList clones mItem, and ResetData resizes the panel it
		// finds. InitData supplies the skin table that ShowItemList walks.
		InitData();
		ShowItemList();
        
        // The matching removal happens in onCloseBtn.
        NotificationCenter.Get().AddEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
        initGoldJewelData();
	}

	IEnumerator UIScale()
	{
	    // Waits 0.02 s, then adds ScaleIn to the object GameObject.Find returns for the name
	    // ImageBg, searched across the scene.
	    yield return new WaitForSeconds(0.02f);
	    GameObject go = GameObject.Find("ImageBg");
	    go.AddComponent(typeof(ScaleIn));
    }
	void onSoundOn()
	{
		
	}
	void onSoundOff()
	{
		
	}
	void onCloseBtn()
	{
		SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false);
        NotificationCenter.Get().RemoveEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
        // ResetData runs before the rows are destroyed, so the selection returns to the player's
        // saved equipped skin.
        ResetData();
		foreach (var item in m_RoleSelectListItem)
		{
			Destroy(item);
		}
		Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIRoleChange);
	}

    public void ReSetGoldJewel(Notification e)
    {
        initGoldJewelData();
    }
	
	public void onUseBtn()
	{
		// A state of 1 means the skin is already owned and is equipped at no cost; any other value
		// goes to the purchase path.
		int bLocked = Singleton<EntityMgr>.Instance.getPlayer().GetRoleSkinLocked(m_nInRoleID,m_CurrSelect);
		if (1 == bLocked)
		{
			UseSkin(m_CurrSelect);
		}
		else
		{
			int nPrice = m_RolesSkinPriceItem[m_CurrSelect];
			int nHaveJewel = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount;

			if (nHaveJewel >= nPrice)
			{
				// Jewels are spent first, then the skin is marked owned (state 1) and equipped.
				Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(-nPrice);
                initGoldJewelData();
                initGoldJewelData();
                Singleton<EntityMgr>.Instance.getPlayer().SetRoleSkinLocked(m_nInRoleID, m_CurrSelect, 1);
				UseSkin(m_CurrSelect);
			}
			else
			{
				// Not enough jewels: opens the window panel with this panel as caller and the
				// arguments 3 and 0.
				Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), 3, 0);
			}
		}
		
		// Refreshes the button from the outcome. After an equip or purchase, m_CurrSelected equals
		// m_CurrSelect, so the in-use state shows.
		SetRoleDataInfo(m_CurrSelect);
	}
	/// <summary>
	/// Records id as equipped both here and in the player's saved data, then switches the button to
	/// its disabled in-use label.
	/// </summary>
	private void UseSkin(int id)
	{
		m_CurrSelected = id;
		Singleton<EntityMgr>.Instance.getPlayer().SetRoleSkinSelectID(m_nInRoleID, id);
		_RoleUseBtn.interactable = false;
		m_UseButtonImgJewel.gameObject.SetActive(false);
		m_Price.gameObject.SetActive(false);
		m_UseTxt.gameObject.SetActive(true);
		m_UseTxt.text = "使用中";
	}
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.UIRoleChange;
	}

	private void initGoldJewelData()
	{
		// The labels are looked up on each call, so the same method serves InitData, the purchase
		// path and the ReSetGoldEvent handler.
		m_nTexGoldCount = gameObject.transform.Find("ImageBg/Top/TitalImage/AddGold/TextCount").gameObject.GetComponent<Text>();
		m_nTexJewelCount =
			gameObject.transform.Find("ImageBg/Top/TitalImage/AddJewel/TextCount").gameObject.GetComponent<Text>();
		m_nTexGoldCount.text = Singleton<EntityMgr>.Instance.getPlayer().m_nGameGoldCount.ToString();
		m_nTexJewelCount.text = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount.ToString();
	}

	void InitData()
	{
		m_JsonRoleSkinInfo = Singleton<JsonConfigManager>.Instance.roleSkinInfo();
		// Counts skin rows for every role; ShowItemList filters them by roleid.
		m_RoleCount = m_JsonRoleSkinInfo.Count;


		initGoldJewelData();
	}
	
	void InitUI()
	{
		mItem = gameObject.transform.Find("ImageBg/Left/MaskImage/PanelMove/Item").gameObject;
		m_PanelMoveRectTransform = gameObject.transform.Find("ImageBg/Left/MaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
	}
	
	private void ShowItemList()
	{
		for (int i = 0; i < m_RoleCount; i++)
		{
			// Example: if config rows 2, 3 and 5 carry this role id, they become rows named "0",
			// "1", "2" and fill list slots 0 to 2.
			string id = m_JsonRoleSkinInfo[i]["roleid"].ToString();
			int data = int.Parse(id);
			if (data == m_nInRoleID)
			{
				GameObject item = Instantiate(mItem);
				// The name is the per-role index before the increment below; click handlers and
				// ResetData parse it back.
				item.name = m_nCurrSkinCount.ToString(); 
				item.transform.parent = mItem.transform.parent;
				item.transform.localEulerAngles = Vector3.zero;
				item.transform.localScale = Vector3.one;
				item.SetActive(true);
				m_RoleSelectListItem.Add(item);

				string headImage = m_JsonRoleSkinInfo[i]["headimage"].ToString();
				Image spriteImageRenderer = item.transform.GetComponent<Image>();
				Sprite sprite = new Sprite();

				sprite = Resources.Load(headImage, sprite.GetType()) as Sprite;
				spriteImageRenderer.sprite = sprite;

				string name = m_JsonRoleSkinInfo[i]["name"].ToString();
				Text text = item.transform.FindChild("Name").GetComponent<Text>();
				text.text = name;


				string price = m_JsonRoleSkinInfo[i]["price"].ToString();
				int nprice = int.Parse(price);
				m_RolesSkinPriceItem.Add(nprice);

				string info = m_JsonRoleSkinInfo[i]["info"].ToString();
				m_SkinInfoItem.Add(info);
				m_RoleImageItem.Add(m_JsonRoleSkinInfo[i]["roleimage"].ToString());

				m_nCurrSkinCount++;

				Button bt = item.GetComponent<Button>();
				//加入监听  
				bt.onClick.AddListener(delegate ()
				{
					// item is captured per iteration, so each handler parses its own row's name at
					// click time.
					int nSelect = int.Parse(item.name);
					ClickButton(item, nSelect);
				});

			}


		}

		// Runs once after all rows exist, so the layout sees the final m_nCurrSkinCount.
		ResetData();
		
	}
	
	public void ClickButton(GameObject item ,int click)
	{
		// Clicking the row that is already highlighted does nothing.
		if (m_CurrSelect != click)
		{
			foreach (var items in m_RoleSelectListItem)
			{
				
				int tempclick = int.Parse(items.name);
				// Slides the previously highlighted row left by the same 1.3 that the new row
				// moves right, restoring its indent.
				if (tempclick == m_CurrSelect)
					iTween.MoveBy(items, iTween.Hash("x", -1.3f, "time", 0.10, "easeType", "easeOutExpo", "loopType", "none"
						, "delay", 0d));
			}
			
			
			iTween.MoveBy(item, iTween.Hash("x", 1.3f, "time", 0.10, "easeType", "linear", "loopType", "none"
				, "delay", 0d));

			m_CurrSelect = click;
			SetRoleDataInfo(m_CurrSelect);
		}
	}


	/// <summary>
	/// type is a per-role skin index. The button has three states: equipped (disabled, in-use
	/// label), owned (enabled, use label, no price) and not owned (enabled, jewel icon and price).
	/// </summary>
	void SetRoleDataInfo(int type)
	{
		string price = m_RolesSkinPriceItem[type].ToString();
		m_Price.text = price;

		string info = m_SkinInfoItem[type].ToString();
		m_nSkinInfo.text = "效果：" + info;

		string headImage = m_RoleImageItem[type];
		Sprite sprite = new Sprite();

		sprite = Resources.Load(headImage, sprite.GetType()) as Sprite;
		m_RoleImageImg.sprite = sprite;

		// Compares the fields rather than type; every caller passes m_CurrSelect as type, so the
		// two agree.
		if (m_CurrSelected == m_CurrSelect)
		{
			_RoleUseBtn.interactable = false;
			m_UseButtonImgJewel.gameObject.SetActive(false);
			m_Price.gameObject.SetActive(false);
			m_UseTxt.gameObject.SetActive(true);
			m_UseTxt.text = "使用中";
		}
		else
		{
			_RoleUseBtn.interactable = true;
			int bLocked = Singleton<EntityMgr>.Instance.getPlayer().GetRoleSkinLocked(m_nInRoleID, type);
			if (1 == bLocked)
			{
				m_UseButtonImgJewel.gameObject.SetActive(false);
				m_Price.gameObject.SetActive(false);
				m_UseTxt.gameObject.SetActive(true);
				m_UseTxt.text = "使用";
				
			}
			else
			{
				m_UseButtonImgJewel.gameObject.SetActive(true);
				m_Price.gameObject.SetActive(true);
				m_UseTxt.gameObject.SetActive(false);
			}

		}



	}



	void ResetData()
	{
		m_CurrSelected = Singleton<EntityMgr>.Instance.getPlayer().GetRoleSkinSelectID(m_nInRoleID);
		m_CurrSelect = m_CurrSelected;
		
		_RoleUseBtn.interactable = false;

		SetRoleDataInfo(m_CurrSelect);
		
		// The panel height is 106 per row, so 4 skins give 424.
		m_PanelMoveRectTransform.sizeDelta = new Vector2(472, 106 * m_nCurrSkinCount);
		
		foreach (var items in m_RoleSelectListItem)
		{
			int num = int.Parse(items.name);
			Image item = items.GetComponent<Image>();
			Sprite sprite = new Sprite();

			// Rows sit 106 apart starting at y -3, so row 2 is at y -215. The equipped row sits 50
			// further right (x -185 against -235).
			if (num == m_CurrSelected)
			{
				items.transform.localPosition = new Vector3(-185, -3 - num * 106, 0);

			}
		    else
		    {
		        items.transform.localPosition = new Vector3(-235, -3 - num * 106, 0);
		    }

		}
		// Offsets the panel by 106 per index, the row spacing, so the selected row moves into the
		// place row 0 would occupy; index 3 gives y 318.
		m_PanelMoveRectTransform.localPosition = new Vector3(m_PanelMoveRectTransform.localPosition.x,
			  m_CurrSelect * 106, 0);
	}
	public void RoleSelectInfo()
	{
		// Passes the role id and 0; 0 is the selector value UIRoleInfo uses for the role table.
		Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRoleInfo, GetUIType(), m_nInRoleID, 0);
	}

	public void InToGoldStore()
	{
		// The two store entries differ only in the last argument: 1 here and 2 for the jewel
		// store.
		Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIStore, GetUIType(), 0, 1, 1);
	}

	public void InToJewelStore()
	{
		Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIStore, GetUIType(), 0, 1, 2);
	}

	void onYesCallBack()
	{
		Debug.Log("onYesCallBack");
		
	}
	
	void onCancelCallBack()
	{
		Debug.Log("onCancelCallBack");
	}
	
	private List<string> GetCallFunUI()
	{
		return Singleton<UIManager>.Instance.GetParamsList();
	}
}
