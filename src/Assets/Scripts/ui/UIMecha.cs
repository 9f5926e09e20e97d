/*
 * Shows a mecha selection screen: a scrolling list built from the mecha JSON config, a Spine
 * preview in the centre, stats scaled by level, and a use/buy button. Start builds the screen in
 * order: it finds the list template and panel, loads the config, clones one list entry per config
 * row, and then ResetData restores the saved in-use mecha. List clicks go through ClickButton to
 * SetRoleDataInfo, which redraws the preview, stats and button state for the selected index. Two
 * indices drive everything: m_CurrSelect is the entry being viewed and m_CurrSelected is the one
 * in use, and they are equal while the in-use mecha is shown. Purchases and use choices are
 * written through the player from EntityMgr, and the gold and jewel labels are re-read from it on
 * enable, after purchases and on the ReSetGoldEvent notification.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ObreFen;
using UnityEngine.UI;
using LitJson;
using Spine.Unity;

public class UIMecha : UIBase
{
	public Button _closeBtn;
	public Button _RoleUseBtn;
	public Button _RoleUpBtn;
	public Text m_Character;
	public Image m_UseButtonImgJewel;
	public Text m_Price;
	public Text m_UseTxt;
	public Text m_nCurrLevel;
	public GameObject m_CenterMechaGrid;
	/// <summary>
	/// Preview prefabs indexed by mecha index, the same index used for config rows and list entry
	/// names.
	/// </summary>
	public GameObject[] m_CenterMechas;
	private GameObject m_CenterMecha;
	private SkeletonAnimation m_nMechaSkam;
	private Text m_nTexGoldCount;
	private Text m_nTexJewelCount;
	private GameObject mItem;
	private int m_RoleCount;
	/// <summary>
	/// Index of the entry being viewed; ClickButton changes it, and ResetData sets it back to the
	/// in-use mecha.
	/// </summary>
	private int m_CurrSelect;
	/// <summary>
	/// Index of the in-use mecha, loaded from the player in ResetData and updated by UseMecha.
	/// </summary>
	private int m_CurrSelected;
	private JsonData m_JsonMechaInfo;
	private RectTransform m_PanelMoveRectTransform;
	private List<GameObject> m_RoleSelectListItem;
	/// <summary>
	/// Use button position captured in InitData. SetRoleDataInfo places the button 120 units to one
	/// side of it when both buttons show, or restores it when only the buy button shows.
	/// </summary>
	private Vector3 m_nBtnUseInitPos;

	/// <summary>
	/// The order matters: InitUI finds the template and list panel, InitData loads the config and
	/// reads _RoleUseBtn, and ShowItemList then creates the entries that ResetData, called at its
	/// end, positions.
	/// </summary>
	void Start(){
		InitUI ();
		InitData ();
		ShowItemList ();
		if (null != _closeBtn) {
			_closeBtn.onClick.AddListener (onCloseBtn);
		}
	}

	private void InitCamera()
	{
		GameObject cameraGameObject = GlobalConsts.GetMainCameraGameObject();;
		gameObject.GetComponent<Canvas>().worldCamera = cameraGameObject.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	protected override void OnLoadData()
	{
		SoundMgr.Instance.SoundPlay ("ui_show", false, 1f);
		int mechaLevel = Singleton<EntityMgr>.Instance.getPlayer ().GetMechaLevel (m_CurrSelect, 1);
	}

	/// <summary>
	/// Runs on every enable, so the camera binding and currency labels are refreshed each time the
	/// screen reopens, and the refresh listener is registered again.
	/// </summary>
	void OnEnable(){
		InitCamera ();
		NotificationCenter.Get().AddEventListener(EVENTID.ReSetGoldEvent,
			new NotificationCenter.NotificationDelegate(ReSetGoldJewel));
		initGoldJewelData ();
	}

	//以下动画由于关闭后仍然执行所以使用代码添加
	private IEnumerator UIScale(){
		yield return new WaitForSeconds(0.02f);
		GameObject obj = GameObject.Find ("ImageBg");
		obj.AddComponent (typeof(ObreFen.ScaleIn));
	}
	private void onSoundOn()
	{
	}

	private void onSoundOff()
	{
	}

	private void onCloseBtn(){
		SoundMgr.Instance.SoundPlay ("ui_close", false, 1f);
		NotificationCenter.Get().RemoveEventListener(EVENTID.ReSetGoldEvent,
			new NotificationCenter.NotificationDelegate(ReSetGoldJewel));
		ResetData ();
		UIManager.Instance.CloseUI (EnumUIType.UIMecha);
	}

	//刷新
	public void ReSetGoldJewel(Notification e){
		initGoldJewelData ();
	}

	public void onUseBtn(){
		SoundMgr.Instance.SoundPlay ("ui_click", false, 1f);
		// A result of 1 means the mecha is unlocked, so it is only switched to. Otherwise the
		// config row's buytype picks gold (0), jewels (1) or a paid SDK purchase (2).
		int mechaLocked = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMechaLocked (m_CurrSelect, 0);
		if(mechaLocked == 1){
			UseMecha (m_CurrSelect);
		}else{
			//价格
			int m_nPrice = int.Parse(m_JsonMechaInfo[m_CurrSelect]["price"].ToString());
			int buytype = int.Parse(m_JsonMechaInfo[m_CurrSelect]["buytype"].ToString());
			int golds = Singleton<EntityMgr>.Instance.getPlayer().m_nGameGoldCount;
			int jewels = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount;
			if(buytype == 0){
				if(golds>=m_nPrice){
					// Gold is deducted and the labels refreshed before the mecha is unlocked and
					// put in use. With too little gold nothing is spent and a GOLD_NOT_ENOUGH
					// window opens instead.
					Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(-m_nPrice);
					initGoldJewelData();
					Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(m_CurrSelect,1);
					UseMecha (m_CurrSelect);
					UIManager.Instance.OpenUI (EnumUIType.UIBuySuc);
					SoundMgr.Instance.SoundPlay ("effect_buyGems", false, 1f);
				}else{
					UIManager.Instance.OpenUI(EnumUIType.UIWindow,GetUIType(),EnumWindowType.GOLD_NOT_ENOUGH,0);
				}
			}else if(buytype == 1){
				if(jewels >= m_nPrice){
					Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(-m_nPrice);
					initGoldJewelData();
					Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(m_CurrSelect,1);
					UseMecha (m_CurrSelect);
					UIManager.Instance.OpenUI (EnumUIType.UIBuySuc);
					SoundMgr.Instance.SoundPlay ("effect_buyGems", false, 1f);
				}else{
					UIManager.Instance.OpenUI(EnumUIType.UIWindow,GetUIType(),EnumWindowType.JEWEL_NOT_ENOUGH,0);
				}
			}else if (buytype == 2){
				//机甲1,2,3
				string[] ids = {"6","7","8"};
				//开启计费点
				SDKMgr.Instance.Pay(ids[m_CurrSelect-2],(string strID,bool bSucc)=>{
					Debug.Log("BillingResult = " + bSucc);
					if(bSucc){
						SoundMgr.Instance.SoundPlay ("effect_buyGems", false, 1f);
						Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(m_CurrSelect,1);
						UseMecha (m_CurrSelect);
						UIManager.Instance.OpenUI (EnumUIType.UIBuySuc);
						if(m_CurrSelect == 4){
							Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(4,1);
						}
					}});
			}
		}
		// Runs on every path, including a refused purchase, so the panel always redraws. After a
		// successful unlock m_CurrSelected equals m_CurrSelect, so the in-use button state is
		// shown.
		SetRoleDataInfo (m_CurrSelect);
	}

	//计费回调
	private void BillingCall(string strID, bool bSucc){
		Debug.Log("BillingResult = " + bSucc);
		//计费成功
		if(bSucc){
			Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(m_CurrSelect,1);
			UseMecha (m_CurrSelect);
			SoundMgr.Instance.SoundPlay ("effect_buyDiamonds", false, 1f);
		}
		//计费失败
		else{
			
		}
	}
	//改变机甲使用状态
	private void UseMecha(int id){
		// Saves the choice to the player, then updates the lock icons: the in-use entry and any
		// entry whose lock state is 1 hide their Lock child, and the rest show it.
		m_CurrSelected = id;
		Singleton<EntityMgr>.Instance.getPlayer().SetUsedMechaID(id);
		foreach(GameObject item in m_RoleSelectListItem){
			int test = int.Parse (item.name);
			if (test == m_CurrSelected) {
				item.transform.Find("Lock").gameObject.SetActive (false);
			} else {
				int locked = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMechaLocked (test, 0);
				if (locked == 1) {
					item.transform.Find ("Lock").gameObject.SetActive (false);
				} else {
					item.transform.Find("Lock").gameObject.SetActive (true);
				}
			}
		}
		// Puts the use button straight into its disabled in-use look without a full
		// SetRoleDataInfo redraw.
		_RoleUseBtn.interactable = false;
		m_UseButtonImgJewel.gameObject.SetActive (false);
		m_Price.transform.parent.gameObject.SetActive (false);
		m_UseTxt.text = "使用中";
		m_UseTxt.color = new Color(122/255f,59/255f,24/255f,255/255f);

		SoundMgr.Instance.SoundPlay ("ui_click", false, 1f);
	}

	public void onRoleUpBtn(){
		SoundMgr.Instance.SoundPlay ("ui_click", false, 1f);
		UIManager.Instance.OpenUI(EnumUIType.UIUpMecha,GetUIType(),m_CurrSelect);
	}
	public override EnumUIType GetUIType()
	{
		return EnumUIType.UIMecha;
	}
	//初始化金币+珠宝数量
	private void initGoldJewelData(){
		// Looks up the label Text components by path on each call, so it works whether it runs
		// from InitData, OnEnable or a refresh notification.
		m_nTexGoldCount = gameObject.transform.Find ("ImageBg/Top/TitalImage/AddGold/TextCount").gameObject.GetComponent<Text> ();
		m_nTexJewelCount = gameObject.transform.Find ("ImageBg/Top/TitalImage/AddJewel/TextCount").gameObject.GetComponent<Text>();
		m_nTexGoldCount.text = Singleton<EntityMgr>.Instance.getPlayer ().m_nGameGoldCount.ToString();
		m_nTexJewelCount.text = Singleton<EntityMgr>.Instance.getPlayer ().m_nGameJewelCount.ToString();
	}

	private void InitData(){
		m_JsonMechaInfo = JsonConfigManager.Instance.mechasInfo ();
		// The number of config rows sets how many list entries ShowItemList creates and the panel
		// height in ResetData.
		m_RoleCount = m_JsonMechaInfo.Count;
		m_RoleSelectListItem = new List<GameObject> ();
		initGoldJewelData ();
		m_nBtnUseInitPos = _RoleUseBtn.transform.localPosition;
	}

	private void InitUI(){
		// The Item child is a template that stays in the hierarchy; only its clones go into
		// m_RoleSelectListItem.
		mItem = gameObject.transform.Find ("ImageBg/Left/MaskImage/PanelMove/Item").gameObject;
		m_PanelMoveRectTransform = gameObject.transform.Find ("ImageBg/Left/MaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
	}

	private void ShowItemList(){
		for (int i = 0; i < m_RoleCount; i++) {
			///item生成
			GameObject item = Instantiate (mItem);
			// Each clone is named by its index, so click handlers and the loops in UseMecha,
			// SetRoleDataInfo and ResetData recover the index with int.Parse(item.name).
			item.name = i.ToString ();
			item.transform.SetParent (mItem.transform.parent);
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive (true);
			m_RoleSelectListItem.Add (item);
			//进行正确赋值
			string resurceName = "Textures/jijia/jijia_" + (i+1);
			Image image = item.transform.GetComponent<Image>();
			Sprite asset = new Sprite();
			asset = Resources.Load(resurceName, asset.GetType()) as Sprite;
			image.sprite = asset;

			string nameValue = m_JsonMechaInfo[i]["name"].ToString();
			Text m_Text = item.transform.FindChild ("Name").GetComponent<Text> ();
			m_Text.text = nameValue;
			//绑定
			Button btn = item.GetComponent<Button>();
			// The lambda captures this clone and reads its index back from its name when clicked.
			btn.onClick.AddListener(()=>{
				int posIndex = int.Parse(item.name);
				ClickButton (item, posIndex);
			});
		}
		ResetData ();
	}

	public void ClickButton(GameObject item, int click){
		SoundMgr.Instance.SoundPlay ("ui_click", false, 1f);
		// Clicking the entry already being viewed only plays the click sound.
		if (m_CurrSelect == click) {
			return;
		}

		//left上移
		foreach (GameObject itemObj in m_RoleSelectListItem) {
			int tempID = int.Parse (itemObj.name);
			if (tempID == m_CurrSelect) {
				// The previously viewed entry slides back left by 1.3 units while the clicked one
				// slides right by the same amount, so only the viewed entry sits shifted out.
				iTween.MoveBy(itemObj,iTween.Hash("x", -(1.3f), "time", 0.1, "easeType", "easeOutExpo", "loopType", "none", "delay", 0.0));
			}
		}

		//当前item右移
		iTween.MoveBy(item,iTween.Hash("x", (1.3f), "time", 0.1, "easeType", "linear", "loopType", "none", "delay", 0.0));
		//设置当前机甲参数
		m_CurrSelect = click;
		SetRoleDataInfo (m_CurrSelect);
	}
	//设置右侧信息
	private void SetRoleDataInfo(int type){
		// Only one preview exists at a time; the old clone is destroyed before the prefab for
		// index type is instantiated.
		if (null != m_CenterMecha) {
			Destroy (m_CenterMecha);
		}
		m_CenterMecha = Instantiate (m_CenterMechas [type], m_CenterMechas [type].transform.position, Quaternion.identity);
		m_CenterMecha.name = "CenterRole" + type;
		m_CenterMecha.transform.parent = m_CenterMechaGrid.transform;
		// Scale per index: index 0 uses 150 and indexes 1 to 4 use 180, with z fixed at 150. For
		// example, type 2 gets (180, 180, 150).
		int[] size = { 150, 180, 180, 180,180};
		m_CenterMecha.transform.localScale = new Vector3 (size [type], size [type], 150);
		// The local position is set from the prefab's world position, so the prefab's position
		// acts as the offset inside m_CenterMechaGrid.
		m_CenterMecha.transform.localPosition = m_CenterMechas [type].transform.position;
		m_nMechaSkam = m_CenterMecha.GetComponent<SkeletonAnimation> ();
		m_nMechaSkam.skeleton.SetSlotsToSetupPose ();
		m_nMechaSkam.state.TimeScale = 1;
		m_nMechaSkam.state.SetAnimation (0, "huaxing", true);

		// Marks the in-use mecha, not the viewed one, by showing its Image child.
		foreach(GameObject item in m_RoleSelectListItem){
			int test = int.Parse (item.name);
			if (test == m_CurrSelected) {
				item.transform.Find("Image").gameObject.SetActive (true);
			} else {
				item.transform.Find("Image").gameObject.SetActive (false);
			}
		}
		//传入等级获取升级和角色属性
		SetMechaLevel(type);
		//设置价格
		int buytype = int.Parse(m_JsonMechaInfo[type]["buytype"].ToString());
		// Picks the price icon from buytype; any value other than 1 or 2 keeps the default that is
		// used for 0.
		string resurceName = "Textures/Common/common_anniu_shuijing";
		if(buytype == 0){
			resurceName = "Textures/Common/common_anniu_shuijing";
		}else if(buytype == 1){
			resurceName = "Textures/Common/common_anniu_zuanshi";
		}else if (buytype == 2){
			resurceName = "Textures/Shop/shop_btn_renminbi_icon";
		}
		Sprite asset = new Sprite();
		asset = Resources.Load(resurceName, asset.GetType()) as Sprite;
		m_UseButtonImgJewel.sprite = asset;
		string priceValue = m_JsonMechaInfo[type]["price"].ToString();
		if(buytype == 2){
			priceValue = m_JsonMechaInfo[type]["price"].ToString()+"元";
		}
		m_Price.text = priceValue;

		// Three button states follow. If the viewed mecha is in use, the use button is disabled
		// with upgrade shown beside it. If it is unlocked, use is enabled with upgrade beside it.
		// If it is locked, the buy button is centred with the price and upgrade is hidden.
		if (m_CurrSelected == m_CurrSelect) {
			_RoleUseBtn.interactable = false;
			_RoleUpBtn.gameObject.SetActive (true);
			m_UseButtonImgJewel.gameObject.SetActive (false);
			m_Price.transform.parent.gameObject.SetActive (false);
			m_UseTxt.text = "已使用";
			m_UseTxt.color = new Color(122/255f,59/255f,24/255f,255/255f);
			_RoleUseBtn.transform.localPosition = new Vector3 (m_nBtnUseInitPos.x-120, m_nBtnUseInitPos.y, 0);
			_RoleUpBtn.transform.localPosition = new Vector3 (m_nBtnUseInitPos.x+120, m_nBtnUseInitPos.y, 0);
		} else {
			_RoleUseBtn.interactable = true;
			//判断是否解锁
			int locked = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMechaLocked (type, 0);
			if (locked == 1) {
				_RoleUpBtn.gameObject.SetActive (true);
				m_UseButtonImgJewel.gameObject.SetActive (false);
				m_Price.transform.parent.gameObject.SetActive (false);
				m_UseTxt.text = "使用";
				m_UseTxt.color = new Color(255/255f,255/255f,255/255f,255/255f);
				_RoleUseBtn.transform.localPosition = new Vector3 (m_nBtnUseInitPos.x-120, m_nBtnUseInitPos.y, 0);
				_RoleUpBtn.transform.localPosition = new Vector3 (m_nBtnUseInitPos.x+120, m_nBtnUseInitPos.y, 0);
			} else {
				// Paid items show the price with a currency suffix and no icon, so the text is
				// centred. Gold and jewel prices move right by 20 to leave room for the icon.
				if(buytype == 2){
					m_UseButtonImgJewel.gameObject.SetActive (false);
					m_Price.transform.localPosition = new Vector2 (0,0);
				}else{
					m_UseButtonImgJewel.gameObject.SetActive (true);
					m_Price.transform.localPosition = new Vector2 (20,0);
				}
				m_Price.transform.parent.gameObject.SetActive (true);
				_RoleUpBtn.gameObject.SetActive (false);
				_RoleUseBtn.transform.localPosition = m_nBtnUseInitPos;
				m_UseTxt.text = "购买";
				m_UseTxt.color = new Color(255/255f,255/255f,255/255f,255/255f);
			}
		}
	}

	private void ResetData(){
		//取出缓存中已解锁并已启用的机甲
		m_CurrSelected = Singleton<EntityMgr>.Instance.getPlayer().GetUsedMechaID(0);
		m_CurrSelect = m_CurrSelected;
		_RoleUseBtn.interactable = false;
		SetRoleDataInfo (m_CurrSelect);
		// Each row takes 108 units, with 8 removed for the last gap; for example, 5 rows give a
		// height of 532.
		m_PanelMoveRectTransform.sizeDelta = new Vector2 (472, 108*m_RoleCount - 8);
		foreach (GameObject item in m_RoleSelectListItem) {
			int test = int.Parse (item.name);
			if (test == m_CurrSelected) {
				// The in-use entry starts 50 units right of the others (-185 against -235),
				// matching the shifted look that ClickButton animates.
				item.transform.localPosition = new Vector3(-185,-108*test,0);
				item.transform.Find("Lock").gameObject.SetActive (false);
			} else {
				item.transform.localPosition = new Vector3(-235,-108*test,0);
				int locked = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMechaLocked (test, 0);
				if (locked == 1) {
					item.transform.Find ("Lock").gameObject.SetActive (false);
				} else {
					item.transform.Find("Lock").gameObject.SetActive (true);
				}
			}
		}
		int number = 0;
		// Keeps the in-use entry visible. For indexes below 5 the list stays at the top; otherwise
		// it scrolls up one 108-unit row per index past 4, so index 6 scrolls to y = 216.
		if(m_CurrSelect < 5){
			number = 0;
		}else{
			number = m_CurrSelect-4;
		}
		m_PanelMoveRectTransform.localPosition = new Vector3 (m_PanelMoveRectTransform.localPosition.x,number * 108,m_PanelMoveRectTransform.localPosition.z);
	}
	//设置等级
	private void SetMechaLevel(int id){
		//机甲ID对应等级
		int levelNumber = Singleton<EntityMgr>.Instance.getPlayer ().GetMechaLevel (id,1);
		//机甲ID对应当前属性值(数组)
		string valueString = m_JsonMechaInfo[id]["character"].ToString();
		string currValueString = valueString;
		// The updata field holds "placeholder,base,step" entries separated by '|'. Each
		// placeholder in the character text is replaced with base + (level-1)*step, so with the
		// sample entry test4,60,10 at level 3, test4 becomes 60 + 2*10 = 80.
		string[] valueStringTemp = m_JsonMechaInfo[id]["updata"].ToString().Split(new [] { '|' });
		//test4,60,10|test5,10,1
		for(int i = 0;i < valueStringTemp.Length;i++){
			if(valueStringTemp[i]!= null){
				var perAction = valueStringTemp[i].Split (new [] { ',' });
				currValueString = currValueString.Replace (perAction [0], (int.Parse(perAction[1])+(levelNumber-1)*int.Parse(perAction[2])).ToString());
				m_Character.text = currValueString;
			}
		}

		// Levels below 10 allow upgrading; at 10 or above the button shows the full-level label
		// and is disabled.
		if (levelNumber < 10) {
			m_nCurrLevel.text = "等级: " + levelNumber;
			_RoleUpBtn.transform.Find ("Text").GetComponent<Text> ().text = "升级";
			_RoleUpBtn.transform.Find ("Text").GetComponent<Text>().color = new Color(255f/255,255f/255,255f/255,255/255);
			_RoleUpBtn.interactable = true;
		} else {
			m_nCurrLevel.text = "等级: " + levelNumber+"(满级)";
			_RoleUpBtn.transform.Find ("Text").GetComponent<Text> ().text = "满级";
			_RoleUpBtn.transform.Find ("Text").GetComponent<Text>().color = new Color(122f/255,58f/255,24f/255,255/255);
			_RoleUpBtn.interactable = false;
		}
	}

	public void MechaInfo(){
		UIManager.Instance.OpenUI (EnumUIType.UIRoleInfo,GetUIType(),m_CurrSelect,1);
	}

	public void InToGoldStore(){
		// Both store buttons open UIStore with the same arguments except the last, which is 1 for
		// the gold button and 2 for the jewel button.
		UIManager.Instance.OpenUI (EnumUIType.UIStore,GetUIType(),0,1,1);
	}

	public void InToJewelStore(){
		UIManager.Instance.OpenUI (EnumUIType.UIStore,GetUIType(),0,1,2);
	}
	//提示框回调
	private void onYesCallBack(){
		Debug.Log ("onYesCallBack");
		// Recomputes the stats for the viewed mecha and refreshes the currency labels after a
		// confirmed prompt.
		SetMechaLevel (m_CurrSelect);
		initGoldJewelData ();
	}

	private void onCancelCallBack(){
		Debug.Log ("onCancelCallBack");
	}
}
