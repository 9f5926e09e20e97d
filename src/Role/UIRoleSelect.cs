/*
 * Runs the role selection screen. It builds one clickable list item per entry in the role config
 * JSON and shows the selected role as a Spine character in the centre, with its price and a
 * use/buy button. Two indices drive it: m_CurrSelect is the role being viewed and m_CurrSelected
 * is the role the player has in use. Clicking an item changes m_CurrSelect and calls
 * SetRoleDataInfo to redraw the preview and button. The use button either uses an owned role or
 * buys it with gold, jewels or for free. ResetData puts the list and both indices back to the
 * player's saved role.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ObreFen;
using LitJson;
using Spine.Unity;
using Spine;

public class UIRoleSelect : UIBase
{
	public Button _closeBtn;
	public Button _RoleUseBtn;
	public Text m_Character;
	public GameObject m_PriceObj;
	public Image m_UseButtonImgJewel;
	public Text m_Price;
	public Text m_UseTxt;

	//UI之间移动的人物
	public GameObject m_CenterRoleGrid;
	/// <summary>
	/// Indexed by role index, so it needs an entry for every role in the config. SetRoleDataInfo
	/// clones from it.
	/// </summary>
	public GameObject[] m_CenterRoles;
	/// <summary>
	/// The live preview clone. It is destroyed and replaced on every SetRoleDataInfo call.
	/// </summary>
	private GameObject m_CenterRole;
	private SkeletonAnimation m_nRoleSkam;

	private Text m_nTexGoldCount;
	private Text m_nTexJewelCount;

	private GameObject mItem;

	private int m_RoleCount;
	private int m_CurrSelect;
	private int m_CurrSelected;
	private JsonData m_JsonRoleInfo;
	private RectTransform m_PanelMoveRectTransform;
	/// <summary>
	/// Holds the cloned list items, each named by its index string. Handlers get the index back
	/// with int.Parse(item.name), so renaming items breaks every lookup.
	/// </summary>
	private List<GameObject> m_RoleSelectListItem;

	private GameModel _gameModel;

	// Use this for initialization
	void Start () {
		// The order matters: ShowItemList needs mItem from InitUI, and m_RoleCount and the list
		// from InitData.
		InitUI();
		InitData();
		ShowItemList();
		if (null != _closeBtn){
			_closeBtn.onClick.AddListener(onCloseBtn);
		}
	}

	private void InitCamera(){
		GameObject go = GlobalConsts.GetMainCameraGameObject();
		this.gameObject.GetComponent<Canvas>().worldCamera = go.GetComponent<Camera>();
		
		this.gameObject.GetComponent<Canvas>().planeDistance = 10;
	}
	
	protected override void OnLoadData ()
	{
		SoundMgr.Instance.SoundPlay("ui_show",false,1);
		ResetData();
		_gameModel = ObreFen.Singleton<GameModel>.Instance;

		// Opens the red-version screen only when the player's switch slot 7 is 1 and neither
		// bought flag 7 nor 1 is set. OtherInitData sets both flags once every role is owned,
		// which stops this from firing.
		if (EntityMgr.Instance.getPlayer().m_nSwitchType[7] == 1 && EntityMgr.Instance.getPlayer().GetRedVersionBought(7) == 0 && EntityMgr.Instance.getPlayer().GetRedVersionBought(1) == 0)
		{
			StartCoroutine(ShowUIRedVersion());
		}
	}

	private IEnumerator ShowUIRedVersion()
	{
		yield return new WaitForSeconds(.1f);
		UIManager.Instance.OpenUI (EnumUIType.UIRedVersion,7);
	}

	void OnEnable()
	{
		InitCamera();
		// Added on every enable. It is removed only in onCloseBtn.
		NotificationCenter.Get().AddEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
		initGoldJewelData();
	}
	
	private IEnumerator UIScale()
	{
		yield return new WaitForSeconds(.02f);
		GameObject  obj = GameObject.Find("ImageBg");
		obj.AddComponent(typeof (ScaleIn));
	}

	private void onSoundOn(){
		
	}
	
	private void onSoundOff(){
		
	}
	//	关闭按钮
	private void onCloseBtn(){
		SoundMgr.Instance.SoundPlay("ui_close",false,1);
		NotificationCenter.Get().RemoveEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
		ResetData();
		UIManager.Instance.CloseUI(EnumUIType.UIRoleSelect);
	}

	//	跳入到 换装界面
	public void onRoleChangeBtn(){
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
		UIManager.Instance.OpenUI (EnumUIType.UIRoleChange,GetUIType(),m_CurrSelect);
	}

	public void ReSetGoldJewel(Notification e){
		initGoldJewelData();
	}

	public void onUseBtn(){
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
		// A value of 1 means the role is owned, so it is used directly. Any other value goes to
		// the purchase branch that the config's buytype selects.
		int isLock = EntityMgr.Instance.getPlayer().GetGameRoleLocked(m_CurrSelect);
		if (isLock == 1)
		{
			UseRole(m_CurrSelect);
		}else{
			// price and buytype come from this role's config entry. For example, with price 500
			// and 800 gold, the gold branch passes -500 and the player is left with 300.
			int price = int.Parse(m_JsonRoleInfo[m_CurrSelect]["price"].ToString());
			int buytype = int.Parse(m_JsonRoleInfo[m_CurrSelect]["buytype"].ToString());
			int gold = EntityMgr.Instance.getPlayer().m_nGameGoldCount;
			int jewel = EntityMgr.Instance.getPlayer().m_nGameJewelCount;
			if (buytype == 0)//直接花费金币购买
			{
				if (gold >= price)
				{
					EntityMgr.Instance.getPlayer().SetGameGoldCount(-price);//减去金币
					initGoldJewelData();
					EntityMgr.Instance.getPlayer().SetGameRoleLocked(m_CurrSelect,1);
					UseRole(m_CurrSelect);
					UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
					SoundMgr.Instance.SoundPlay("effect_buyGems",false,1);
				}else{
					// Not enough gold opens UIWindow with 2; not enough jewels opens it with 3.
					UIManager.Instance.OpenUI (EnumUIType.UIWindow,GetUIType(),2,0);
				}
			}else if(buytype == 1){//直接花费宝石购买
				if (jewel >= price)
				{
					EntityMgr.Instance.getPlayer().SetGameJewelCount(-price);//减去宝石
					initGoldJewelData();
					EntityMgr.Instance.getPlayer().SetGameRoleLocked(m_CurrSelect,1);
					UseRole(m_CurrSelect);
					UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
					SoundMgr.Instance.SoundPlay("effect_buyGems",false,1);
				}else{
					UIManager.Instance.OpenUI (EnumUIType.UIWindow,GetUIType(),3,0);
				}
			}else if(buytype == 2){//免费获得人物
				EntityMgr.Instance.getPlayer().SetGameRoleLocked(m_CurrSelect,1);
				UseRole(m_CurrSelect);
				UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
			}
		}	
		// Redraws the panel. Because UseRole made m_CurrSelected equal to m_CurrSelect, the button
		// ends in its disabled in-use state.
		SetRoleDataInfo(m_CurrSelect);
	}
	
	//	点击使用按钮
	private void UseRole(int id){
		// Saves the role as in use and refreshes the lock icons. The in-use item never shows a
		// lock; every other item shows one unless its locked value is 1.
		m_CurrSelected = id;
		EntityMgr.Instance.getPlayer().SetUsedRoleID(id);
		foreach(GameObject item in m_RoleSelectListItem){
			int index = int.Parse(item.name);
			if (index == m_CurrSelected)
			{
				item.transform.Find("Lock").gameObject.SetActive(false);
			}else{
				int isLock = EntityMgr.Instance.getPlayer().GetGameRoleLocked(index);
				if (isLock == 1)
				{
					item.transform.Find("Lock").gameObject.SetActive(false);
				}else{
					item.transform.Find("Lock").gameObject.SetActive(true);
				}
			}
		}
		_RoleUseBtn.interactable = false;
		m_UseButtonImgJewel.gameObject.SetActive(false);
		m_PriceObj.SetActive(false);
		m_UseTxt.text = "使用";
		m_UseTxt.color = new Color(255/255f, 255/255f, 255/255f, 255/255f);
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
	}

	public override EnumUIType GetUIType ()
	{
		return EnumUIType.UIRoleSelect;
	}

	public void initGoldJewelData()
	{
		// Looks up the text components by hierarchy path on every call, so the counters still work
		// when this runs before Start.
		m_nTexGoldCount = this.gameObject.transform.Find("ImageBg/Top/TitalImage/AddGold/TextCount").gameObject.GetComponent<Text>();
		m_nTexJewelCount = this.gameObject.transform.Find("ImageBg/Top/TitalImage/AddJewel/TextCount").gameObject.GetComponent<Text>();
		m_nTexGoldCount.text = EntityMgr.Instance.getPlayer().m_nGameGoldCount.ToString();
		m_nTexJewelCount.text = EntityMgr.Instance.getPlayer().m_nGameJewelCount.ToString();
	}

	//	初始化数值
	private void InitData(){
		m_JsonRoleInfo = JsonConfigManager.Instance.roleInfo ();
		m_RoleCount = m_JsonRoleInfo.Count;
		m_RoleSelectListItem = new List<GameObject>();
		initGoldJewelData();
	}

	//	初始化界面元素
	private void InitUI(){
		// mItem is the template that ShowItemList clones. It is not added to m_RoleSelectListItem,
		// so ResetData never positions it.
		mItem = this.gameObject.transform.Find("ImageBg/Left/MaskImage/PanelMove/Item").gameObject;
		m_PanelMoveRectTransform = this.gameObject.transform.Find("ImageBg/Left/MaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
	}

	//	显示各个头像的列表
	private void ShowItemList(){
		
		for (int i = 0 ; i < m_RoleCount; i++) {
			GameObject item = Instantiate(mItem);
			item.name = i.ToString();
			item.transform.SetParent(mItem.transform.parent);
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive(true);
			m_RoleSelectListItem.Add(item);
			// Sprite names are one-based, so index 0 loads role_ui_select_1.
			string roleResStr =  "Textures/SelectRole/role_ui_select_"+ (i + 1);
			Image  roleSprite = item.transform.GetComponent<Image>();
			Sprite newSprite = new Sprite();
			newSprite = Resources.Load(roleResStr, newSprite.GetType()) as Sprite;
			roleSprite.sprite = newSprite;
			string itemName = m_JsonRoleInfo[i]["name"].ToString();
			Text txtName = item.transform.FindChild ("Name").GetComponent<Text>();
			txtName.text = itemName;
			//添加点击事件
			Button btn = item.GetComponent<Button>();
			// The index is read back from item.name when the click happens, not captured from i.
			btn.onClick.AddListener(delegate(){
				int click = int.Parse(item.name);
				ClickButton(item,click);
			});
		}
		// Called once all items exist so they get their positions and lock states.
		ResetData();
	}

	public void ClickButton(GameObject item,int click){
		SoundMgr.Instance.SoundPlay("ui_click",false,1);
		// Only a change of selection moves items. The previous item slides back left by 1.3 and
		// the clicked one slides right by 1.3, each over 0.1 seconds.
		if (m_CurrSelect != click)//如果是同一个不做任何动作
		{
			foreach(GameObject temp in m_RoleSelectListItem){
				int index = int.Parse(temp.name);
				if (index == m_CurrSelect)//上次点击的
				{
					iTween.MoveBy(temp, iTween.Hash("x",-1.3f,"time",0.1,"easeType", "easeOutExpo", "loopType", "none","delay",0.0));
				}
			}

			iTween.MoveBy(item, iTween.Hash("x",1.3f,"time",0.1,"easeType", "linear" , "loopType", "none","delay",0.0));

			m_CurrSelect = click;
			SetRoleDataInfo(m_CurrSelect);
		}
	}

	//	设置游戏中心人物信息
	private void SetRoleDataInfo(int type){
		if (null != m_CenterRole)
		{
			Destroy(m_CenterRole);
		}
		// The clone starts at the prefab's world position. After it is parented, that same
		// position is reused as its local position.
		m_CenterRole = Instantiate(m_CenterRoles[type], m_CenterRoles[type].transform.position, Quaternion.identity);
		m_CenterRole.name = "CenterRole"+type;
		m_CenterRole.transform.parent = m_CenterRoleGrid.transform;
		// Role 2 is scaled to 60 and all others to 65. Indices past the table fall back to 65, and
		// z is always 65.
		int[] scaleIndex = {65,65,60,65,65};
		int scale = type < scaleIndex.Length ? scaleIndex[type] : 65;
		m_CenterRole.transform.localScale = new Vector3(scale,scale,65);//大小缩放
		m_CenterRole.transform.localPosition = m_CenterRoles[type].transform.position;
		
		//设置更换皮肤动画
		m_nRoleSkam = m_CenterRole.GetComponent<SkeletonAnimation>();
		m_nRoleSkam.skeleton.SetSlotsToSetupPose();
		m_nRoleSkam.state.TimeScale = 1f;
		//设置播放动画索引
		m_nRoleSkam.state.SetAnimation(0, "idle_gexing", false);
		// The one-shot idle_gexing animation is followed by a looping idle. The handler removes
		// itself after it runs once.
		m_nRoleSkam.state.Complete += State_YaoTouEnd;

		//设置全局的选中边框效果
		foreach(GameObject item in m_RoleSelectListItem){
			int index = int.Parse(item.name);
			// The border marks the role in use (m_CurrSelected), not the one being viewed.
			if (index == m_CurrSelected)
			{
				item.transform.Find("Image").gameObject.SetActive(true);
			}else{
				item.transform.Find("Image").gameObject.SetActive(false);
			}
		}

		//设置右下角信息
		string price = m_JsonRoleInfo[type]["price"].ToString();
		m_Price.text = price;
		int buytype = int.Parse(m_JsonRoleInfo[type]["buytype"].ToString());//0是金币 1.宝石 2.免费
		// The default matches buytype 0, so an unknown buytype shows the gold icon.
		string imagePath = "Textures/Common/common_anniu_shuijing";
		if (buytype == 0)
		{
			imagePath = "Textures/Common/common_anniu_shuijing";
		}else if(buytype == 1){
			imagePath = "Textures/Common/common_anniu_zuanshi";
		}else if(buytype == 2){
			imagePath = "Textures/Shop/shop_btn_renminbi_icon";
		}
		Sprite sp = new Sprite();
		sp = Resources.Load(imagePath, sp.GetType()) as Sprite;
		m_UseButtonImgJewel.sprite = sp;
		string character = m_JsonRoleInfo[type]["character"].ToString();
		m_Character.text = character;
		// The button has three states: in use (disabled, brown text), owned (use, no price) and
		// locked (buy, showing the price and currency icon).
		if (m_CurrSelected == m_CurrSelect)//说明已经使用了
		{
			_RoleUseBtn.interactable = false;
			m_UseButtonImgJewel.gameObject.SetActive(false);
			m_PriceObj.SetActive(false);
			m_UseTxt.text = "使用中";
			m_UseTxt.color = new Color(122/255f, 59/255f, 24/255f, 255/255f);
		}else{
			_RoleUseBtn.interactable = true;
			int lock2 = EntityMgr.Instance.getPlayer().GetGameRoleLocked(type);
			if (lock2 == 1)//说明已经解锁
			{
				m_UseButtonImgJewel.gameObject.SetActive(false);
				m_PriceObj.SetActive(false);
				m_UseTxt.text = "使用";
				m_UseTxt.color = new Color(255/255f, 255/255f, 255/255f, 255/255f);
			}else{
				m_UseButtonImgJewel.gameObject.SetActive(true);
				m_PriceObj.SetActive(true);
				m_UseTxt.text = "购买";
				m_UseTxt.color = new Color(255/255f, 255/255f, 255/255f, 255/255f);
			}
		}
		// Checks after every redraw whether all roles are owned.
		OtherInitData();
	}

	private void State_YaoTouEnd(TrackEntry trackEntry)
	{
		m_nRoleSkam.skeleton.SetSlotsToSetupPose();
		m_nRoleSkam.state.TimeScale = 1f;
		m_nRoleSkam.state.SetAnimation(0, "idle", true);
		m_nRoleSkam.state.Complete -= State_YaoTouEnd;
	}

	public void ResetData()
	{
		m_CurrSelected = EntityMgr.Instance.getPlayer().GetUsedRoleID();;
		m_CurrSelect = m_CurrSelected;
		_RoleUseBtn.interactable = false;
		SetRoleDataInfo(m_CurrSelect);
		// Each row is 108 units high with 8 trimmed off the end. For example, 6 roles give a
		// height of 640.
		m_PanelMoveRectTransform.sizeDelta = new Vector2(472, 108 * m_RoleCount - 8);
		foreach(GameObject item in m_RoleSelectListItem){
			int index = int.Parse(item.name);
			Sprite item_bg = new Sprite();
			if (index == m_CurrSelected)
			{
				// The selected row sits at x -185 and the rest at -235. Row i is at y = -i*108.
				item.transform.localPosition = new Vector3(-185, -index * 108, 0);
				item.transform.Find("Lock").gameObject.SetActive(false);
			}else{
				item.transform.localPosition = new Vector3(-235, -index * 108, 0);
				int isLock = EntityMgr.Instance.getPlayer().GetGameRoleLocked(index);
				if (isLock == 1)
				{
					item.transform.Find("Lock").gameObject.SetActive(false);
				}else{
					item.transform.Find("Lock").gameObject.SetActive(true);
				}
			}
		}
		// Indices 0–4 leave the panel at 0. Index 7 gives y = 3*108 = 324, which moves the panel
		// up three rows.
		int y = 0;
		if (m_CurrSelect < 5)
		{
			y = 0;
		}else{
			y = m_CurrSelect - 4;
		}
		m_PanelMoveRectTransform.localPosition = new Vector3(m_PanelMoveRectTransform.localPosition.x,y * 108, m_PanelMoveRectTransform.localPosition.z);
	}

	/// <summary>
	/// Counts the roles whose locked value is 1. When the count reaches the config's role count, it
	/// sets big-gift slot 0 and red-version flags 7 and 1, which stops the popup in OnLoadData.
	/// </summary>
	private void OtherInitData(){
		int count = 0;
		for (int i = 0; i < JsonConfigManager.Instance.roleInfo().Count; i++)
		{
			int isLock = EntityMgr.Instance.getPlayer().GetGameRoleLocked(i);
			if (isLock == 1)
			{
				count++;
			}
		}
		if (count >= JsonConfigManager.Instance.roleInfo().Count)
		{
			EntityMgr.Instance.getPlayer().SetBigGiftLockID(0,1);
			EntityMgr.Instance.getPlayer().SetRedVersionBought(7,1);
			EntityMgr.Instance.getPlayer().SetRedVersionBought(1,1);
		}
	}

	/// <summary>
	/// 设置角色信息
	/// </summary>
	public void RoleSelectInfo()
	{
		UIManager.Instance.OpenUI (EnumUIType.UIRoleInfo,GetUIType(),m_CurrSelect,0);
	}

	/// <summary>
	/// 进入金币商店
	/// </summary>
	public void InToGoldStore()
	{
		// Both store buttons open UIStore with the same arguments except the last one: 1 for gold,
		// 2 for jewels.
		UIManager.Instance.OpenUI (EnumUIType.UIStore,GetUIType(),0,1,1);
	}

	/// <summary>
	/// 进入宝石商店
	/// </summary>
	public void InToJewelStore()
	{
		UIManager.Instance.OpenUI (EnumUIType.UIStore,GetUIType(),0,1,2);
	}


	private void onYesCallBack(){
		Debug.Log("onYesCallBack");
	}
	
	private void onCancelCallBack(){
		Debug.Log("onCancelCallBack");
	}
}
