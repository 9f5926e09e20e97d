/*
 * Shows the player's achievement table as a paged grid of flip cards, eight per page in four
 * columns and two rows, and lets the player claim tier rewards. OnEnable runs a fixed sequence: it
 * binds the camera, finds the template card and the sliding panel, loads the JSON rows and the
 * per-row flip flags, clones one card per row on the first enable, fills and faces each card, and
 * sorts the cards by claim state and progress. A card tap starts a two-part flip that Update
 * watches, and Update swaps the front and back content between the two parts. Touch swipes and the
 * left/right buttons change _selectPage, and LateUpdate eases the panel toward that page.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIAchievementTask : ObreFen.UIBase {
	/// <summary>
	/// Screen x where the current press began; the drag distance is measured from here.
	/// </summary>
	float m_nStartPosX;
	/// <summary>
	/// Allows one page change per press: set when a press starts, cleared after a page change or on
	/// release.
	/// </summary>
	bool m_nIsCanDrag = false;
	/// <summary>
	/// True once finger 0 has moved during the current touch, so ClickFrontBackButton ignores the
	/// tap that ends a swipe.
	/// </summary>
	bool _isTouchMove = false;
	/// <summary>
	/// Achievement rows; each card's GameObject name is its row index in this table.
	/// </summary>
	JsonData m_JsonAchievementTesk;
	int _achievementTeskCount = 0;

	/// <summary>
	/// Full-path hashes that include the layer name, compared in Update with the hash of the state
	/// that is playing.
	/// </summary>
	[HideInInspector]
	public int  ANISTS_idle = Animator.StringToHash ("Base Layer.TaskFlipIdle");
	[HideInInspector]
	public int  ANISTS_flipBack = Animator.StringToHash ("Base Layer.TaskFlipBack");
	[HideInInspector]
	public int  ANISTS_flipFront = Animator.StringToHash ("Base Layer.TaskFlipFront");

	/// <summary>
	/// Template card that ShowItemList clones; the clones share its parent.
	/// </summary>
	GameObject mItem;
	/// <summary>
	/// Container of all cards; LateUpdate slides it 1136 units to the left per page.
	/// </summary>
	Transform m_nPanelMove;
	/// <summary>
	/// Cards in creation order, built once for the life of this component.
	/// </summary>
	List<GameObject> m_ListItem = new List<GameObject>();

	/// <summary>
	/// Indexed by table row: true when the card should end up showing its front. It is toggled when
	/// the tap happens, before the flip plays.
	/// </summary>
	List<bool> _isFace = new List<bool> ();
	/// <summary>
	/// Indexed by table row: true while a flip runs, so further taps are ignored until Update sees
	/// TaskFlipFront finish.
	/// </summary>
	List<bool> _isActorComp = new List<bool> ();

	/// <summary>
	/// Current page, kept between 0 and _maxPage - 1 by every method that changes it.
	/// </summary>
	int _selectPage = 0;
	int _maxPage = 0;

	/// <summary>
	/// Cards in display order, rebuilt by RefreshItemPos; a card's position in this list picks its
	/// grid slot.
	/// </summary>
	List<GameObject> m_ListNewItem = new List<GameObject>();
	/// <summary>
	/// Pairs of [progress ratio, table row index] stored as floats so that QuickSort can order them
	/// by ratio.
	/// </summary>
	List<float[]> array = new List<float[]>();
	void OnEnable()
	{
		// Order matters: ShowItemList needs the template from InitUI and the row count from
		// InitData, and RefreshItemPos runs last so its sorted slots replace the unsorted ones set
		// by InitItemData.
		InitCamera ();
		InitUI ();
		InitData ();
		ShowItemList ();
		InitItemData  ();
		InitItemIsFace ();
		RefreshItemPos ();
	}

	void Start()
	{
	}

	private void InitCamera()
	{
		GameObject camera = GlobalConsts.GetMainCameraGameObject ();
		gameObject.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();
		gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	protected override void OnLoadData()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_show");
	}

	public void onCloseBtn()
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_close");
		ObreFen.Singleton<ObreFen.UIManager>.Instance.CloseUI(ObreFen.EnumUIType.UIAchievementTask);
	}

	void initGoldJewelData(){
	}

	void InitData()
	{
		m_JsonAchievementTesk = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.tabAchievementTesk();
		_achievementTeskCount = m_JsonAchievementTesk.Count;

		_selectPage = 0;
		// Rounds up to whole pages of eight: 0 rows gives 0 pages, 8 gives 1, 9 gives 2.
		_maxPage = (_achievementTeskCount + 7) / 8;

		// Refilled on every enable, so all cards start front-up with no flip pending.
		_isFace.Clear ();
		_isActorComp.Clear ();
		for (int i = 0; i < _achievementTeskCount; i++) {
			_isFace.Add (true);
			_isActorComp.Add (false);
		}
	}

	void InitUI()
	{
		mItem = transform.Find("ImageBg/EnhanceScrollView/PanelMove/item").gameObject;
		m_nPanelMove = transform.Find("ImageBg/EnhanceScrollView/PanelMove").gameObject.transform;
	}

	void ShowItemList()
	{
		// Cards are created only on the first enable; later enables reuse them and only refresh
		// their content.
		if(m_ListItem.Count != 0)
			return;
		for(int i = 0; i < _achievementTeskCount; i++)
		{
			GameObject item = GameObject.Instantiate(mItem);
			// The name carries the table row index that the other methods read back with
			// int.Parse.
			item.name = i.ToString();
			item.transform.SetParent(mItem.transform.parent);
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive(true);

			item.GetComponent<Animator>().Play("TaskFlipIdle");


			m_ListItem.Add(item);

			item.transform.Find ("front").gameObject.SetActive (true);
			item.transform.Find ("back").gameObject.SetActive (false);

			// The type and sortid are captured per card so that its receive button claims the
			// right achievement.
			int i_type = int.Parse (m_JsonAchievementTesk [i] ["type"].ToString ());
			int i_sortid = int.Parse (m_JsonAchievementTesk [i] ["sortid"].ToString ());

			Button buttonReceive = item.transform.Find("back").transform.Find("Button").GetComponent<Button>();
			buttonReceive.onClick.AddListener(()=> {
				onClickReceiveButton(item, i_type, i_sortid);
			});

			Button itemBtn = item.GetComponent<Button>();
			// Reads the row index from the card's name when clicked instead of capturing the loop
			// variable.
			itemBtn.onClick.AddListener(() => {
				int index = int.Parse(item.name);
				ClickFrontBackButton(item, index);
			});
		}
	}

	void RefreshItemPos()
	{
		//1.解锁的成就排在最前（未完成成就按完成度高低排列）
		m_ListNewItem.Clear ();
		// First group: rows with claim state 1 and level below 6, which RefreshItemData shows as
		// claimable, in table order.
		foreach (GameObject item in m_ListItem) {
			int index = int.Parse (item.name);
			// The row's id field is parsed and used as the row index for the remaining lookups.
			string id = m_JsonAchievementTesk[index]["id"].ToString();
			int idd = int.Parse(id);

			int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
			int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
			int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
			int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);
			int isGetChengjiu = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsGetChengjiu(celeType, celeSortId);

			if (isGetChengjiu == 1 && currentLevel < 6) {
				m_ListNewItem.Add (item);
			}
		}

		// Second group: the ratio is the player's count divided by the current tier's threshold,
		// so a count of 30 against a threshold of 50 gives 0.6. This loop takes state 2 rows below
		// level 6, and the next loop takes every state 0 row.
		array.Clear ();
		foreach (GameObject item in m_ListItem) {
			int index = int.Parse (item.name);
			string id = m_JsonAchievementTesk[index]["id"].ToString();
			int idd = int.Parse(id);

			int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
			int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
			string countlist = m_JsonAchievementTesk [idd] ["count"].ToString ();
			string[] countset = countlist.Split('|');
			int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
			int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);
			// Levels 0 and 1 both read the first '|'-separated threshold, and level 3 reads the
			// third.
			int currentLevelIndex = currentLevel;
			if (currentLevel == 0) {
			} else {
				currentLevelIndex = currentLevelIndex - 1;
			}
			int isGetChengjiu = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsGetChengjiu(celeType, celeSortId);
			if (isGetChengjiu == 2 && currentLevel < 6) {
				float data = float.Parse (countset [currentLevelIndex]);
				float dataNum = (float)chengjiuCount / data;
				float[] datas = {dataNum,index};
				array.Add (datas);
			}
		}

		//1.未完成的成就（完成度高）
		foreach (GameObject item in m_ListItem) {
			int index = int.Parse (item.name);
			string id = m_JsonAchievementTesk[index]["id"].ToString();
			int idd = int.Parse(id);

			int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
			int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
			string countlist = m_JsonAchievementTesk [idd] ["count"].ToString ();
			string[] countset = countlist.Split('|');
			int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
			int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);
			int currentLevelIndex = currentLevel;
			if (currentLevel == 0) {
			} else {
				currentLevelIndex = currentLevelIndex - 1;
			}
			int isGetChengjiu = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsGetChengjiu(celeType, celeSortId);
			if (isGetChengjiu == 0) {
				float data = float.Parse (countset [currentLevelIndex]);
				float dataNum = (float)chengjiuCount / data;
				float[] datas = {dataNum,index};
				array.Add (datas);
			}
		}
		// Sorted by highest ratio first; each pair is then matched back to its card by row index,
		// so cards nearer completion come earlier.
		QuickSort (array, 0, array.Count - 1, true);
		foreach (float[] num in array) {
			foreach (GameObject item in m_ListItem) {
				int index = int.Parse (item.name);
				string id = m_JsonAchievementTesk[index]["id"].ToString();
				int idd = int.Parse(id);

				int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
				int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
				string countlist = m_JsonAchievementTesk [idd] ["count"].ToString ();
				string[] countset = countlist.Split('|');
				int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
				int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);
				int currentLevelIndex = currentLevel;
				if (currentLevel == 0) {
				} else {
					currentLevelIndex = currentLevelIndex - 1;
				}
				int isGetChengjiu = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsGetChengjiu(celeType, celeSortId);
				int itemIndex = (int)num[1];
				if (itemIndex == index) {
					m_ListNewItem.Add (item);
				}
			}
		}

		//1.已完成的所有齐平等级6 成就
		foreach (GameObject item in m_ListItem) {
			int index = int.Parse (item.name);
			string id = m_JsonAchievementTesk[index]["id"].ToString();
			int idd = int.Parse(id);

			int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
			int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
			int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
			if (currentLevel >= 6) {
				m_ListNewItem.Add (item);
			}
		}
		// Each card is placed by its position in the display order, not by its row index.
		for (int i = 0; i < m_ListNewItem.Count; i++) {
			RefreshItemData (m_ListNewItem [i], i);
		}
	}

	/// <summary>
	/// In-place quicksort on array[start..end] keyed on element [0], moving [1] along with it. The
	/// pivot leaves a hole that is filled alternately from the right and the left scans. For
	/// example, [0.2, 0.8, 0.5] sorted with bigToSmall becomes [0.8, 0.5, 0.2].
	/// </summary>
	private void QuickSort(List<float[]> array, int start , int end, bool bigToSmall) {
		if (start >= end) { 
			return;
		}
		// The pivot pair is saved first because slot start is overwritten during the first scan.
		float startValue = array[start][0];
		float startSortId = array [start] [1];
		int i = start;
		int j = end;
		while (i < j) {
			if (bigToSmall) {
				while (i < j && array [j][0] <= startValue) {
					j--;
				}
				// Values are copied into the slot's existing float array instead of swapping array
				// references.
				array [i] [0] = array [j] [0];
				array [i] [1] = array [j] [1];
				while (i < j && array [i][0] >= startValue) {
					i++;
				}
			} else {
				while (i < j && array [j][0] >= startValue) {
					j--;
				}
				array [i] [0] = array [j] [0];
				array [i] [1] = array [j] [1];
				while (i < j && array [i][0] <= startValue) {
					i++;
				}
			}
			array [j] [0] = array [i] [0];
			array [j] [1] = array [i] [1];
		}
		// Where i and j meet is the pivot's final slot; the two sides are then sorted recursively.
		array [i] [0] = startValue;
		array [i] [1] = startSortId;
		QuickSort (array, start, i-1, bigToSmall);
		QuickSort (array, i+1, end, bigToSmall);
	}

	/// <summary>
	/// Starts a flip of the card whose row index equals click. Update finishes the flip in two
	/// parts and clears _isActorComp when it is done.
	/// </summary>
	public void ClickFrontBackButton(GameObject item, int click)
	{
		//-------防止点击是触发第二个
		if (_isTouchMove) {
			return;
		}

		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");

		foreach(GameObject obj in m_ListItem)
		{
			int index = int.Parse(obj.name);
			if (index == click) {

				if (_isActorComp [index]) {
					return;
				}
				_isActorComp [index] = true;
				// Both branches play TaskFlipBack; only the stored face differs, and Update
				// applies that face between the two parts of the flip.
				if (_isFace [index]) {
					_isFace [index] = false;
					obj.GetComponent<Animator> ().Play ("TaskFlipBack");
				} else {
					_isFace [index] = true;
					obj.GetComponent<Animator> ().Play ("TaskFlipBack");
				}
			}
		}
	}

	/// <summary>
	/// Shows every card front-up, using the background that matches its level.
	/// </summary>
	void InitItemIsFace()
	{
		foreach (GameObject obj in m_ListItem) {
			int index = int.Parse (obj.name);

			ResetItemData (obj, true);
		}
	}

	/// <summary>
	/// Fills every card and places it by its own row index; RefreshItemPos then moves it to its
	/// sorted slot.
	/// </summary>
	void InitItemData()
	{
		foreach(GameObject obj in m_ListItem)
		{
			int index = int.Parse(obj.name);

			RefreshItemData(obj, index);
		}
	}

	void RefreshItemData(GameObject obj, int index)
	{
		int itemIndex = int.Parse(obj.name);
		// Slots are 250 apart in four columns and 275 apart in rows, and each page of eight is
		// shifted 1136 to the right. Slot 5 gives (-120, -167); slot 9 gives (1016, 108), the
		// first row of page 1.
		obj.transform.localPosition = new Vector3(-370 + index % 4 * 250 + index / 8 * 1136, 108 - index / 4 * 275 + (index / 8 * 550), 0);
		// The row comes from the card's name, while index only chooses the slot.
		string id = m_JsonAchievementTesk[itemIndex]["id"].ToString();
		int idd = int.Parse(id);

		string name = m_JsonAchievementTesk[idd]["name"].ToString();
		string info = m_JsonAchievementTesk[idd]["info"].ToString();
		string needhero = m_JsonAchievementTesk[idd]["needhero"].ToString();
		string needmecha = m_JsonAchievementTesk[idd]["needmecha"].ToString();
		string needmap = m_JsonAchievementTesk[idd]["needmap"].ToString();
		string countlist = m_JsonAchievementTesk [idd] ["count"].ToString ();
		string achievementlist = m_JsonAchievementTesk [idd] ["achieve"].ToString ();
		string[] countset = countlist.Split('|');
		string icon = m_JsonAchievementTesk [idd] ["icon"].ToString ();

		int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
		int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
		int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
		int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);

		//查找 front
		GameObject front = obj.transform.Find ("front").gameObject;

		GameObject star = front.transform.Find ("star").gameObject;
		GameObject object_icon = front.transform.Find ("icon").gameObject;

		Sprite sp =new Sprite();
		// Resources.Load returns null when nothing is found at the path, and the as cast also
		// gives null if the asset is not a Sprite.
		sp= Resources.Load (icon, sp.GetType()) as Sprite;

		object_icon.GetComponent<Image>().sprite = sp;

		bool uiStars = true;
		if (currentLevel == 0) {
			uiStars = false;
		}

		// Five star slots. In state 0 or 2 below level 6, level - 1 stars are lit, so level 3
		// shows 2. In state 1, or at level 6 and above, level stars are lit, so all five at the
		// top level.
		for (int s = 0; s < 5; ++s) {
			GameObject stars = star.transform.Find ("back" + s).gameObject;
			if ((ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().GetIsGetChengjiu (celeType, celeSortId) == 0 || ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().GetIsGetChengjiu (celeType, celeSortId) == 2)&&currentLevel<6) {
				if (s < currentLevel - 1) {
					stars.SetActive (true);
				} else {
					stars.SetActive (false);
				}
			} else if (currentLevel >= 6) {
				if (s < currentLevel) {
					stars.SetActive (true);
				} else {
					stars.SetActive (false);
				}
			} else {
				if (s < currentLevel) {
					stars.SetActive (true);
				} else {
					stars.SetActive (false);
				}
			}
		}
		Text text_name = front.transform.Find ("name").GetComponent<Text> ();
		Text text_count = front.transform.Find ("count").GetComponent<Text> ();

		GameObject back = obj.transform.Find ("back").gameObject;

		Text text_namef = back.transform.Find ("name").GetComponent<Text> ();
		Text text_info = back.transform.Find ("info").GetComponent<Text> ();
		Button button_btn = back.transform.Find ("Button").GetComponent<Button> ();

		GameObject light = front.transform.Find ("light").gameObject;

		text_name.text = name;
		text_namef.text = name;

		// Below level 6 the card shows progress toward the current tier or lets the player claim
		// it; at level 6 and above it shows the top-level text.
		if (currentLevel < 6) {
			int currentLevelIndex = currentLevel;
			if (currentLevel == 0) {
			} else {
				currentLevelIndex = currentLevelIndex - 1;
			}
			// Rotates the light a full turn every 800 seconds in a loop.
			iTween.RotateBy (light, iTween.Hash ("Amount", new Vector3 (0, 0, 360), "time", 800f, "EaseType", iTween.EaseType.linear, "LoopType", iTween.LoopType.loop));

			// Level 0 shows progress toward the first tier, with the button disabled.
			if (currentLevel == 0) {
				light.SetActive (false);
				button_btn.interactable = false;
				button_btn.transform.Find ("Text").GetComponent<Text> ().text = "未达成";
				text_count.text = chengjiuCount + " / " + countset [currentLevelIndex];
			} else {
				// Claim state 1 lights the card and enables the receive button.
				if (ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().GetIsGetChengjiu (celeType, celeSortId) == 1) {
					light.SetActive (true);
					button_btn.interactable = true;
					button_btn.transform.Find ("Text").GetComponent<Text> ().text = "领取";
					text_count.text = "可领取";
				} else {
					light.SetActive (false);
					button_btn.interactable = false;
					button_btn.transform.Find ("Text").GetComponent<Text> ().text = "未达成";
					text_count.text = chengjiuCount + " / " + countset [currentLevelIndex];
				}
			}

			string infoFinal = info;
			// Replaces the placeholders in the row's info text with the numbers from the row. Each
			// value must parse as an int or FormatException is thrown.
			infoFinal = infoFinal.Replace ("str1", int.Parse (needhero).ToString ());
			infoFinal = infoFinal.Replace ("jijia", int.Parse (needmecha).ToString ());
			infoFinal = infoFinal.Replace ("str2", int.Parse (needmap).ToString ());
			infoFinal = infoFinal.Replace ("str3", int.Parse (countset [currentLevelIndex]).ToString ());
			text_info.text = infoFinal;

			JsonData propData = ObreFen.Singleton<ObreFen.JsonConfigManager>.Instance.porpsInfo();

			// Tiers are separated by '/', rewards within a tier by '|', and fields by ','. For
			// example "2,100|1,0,3" gives 100 gold and 3 of prop 0.
			string[] achievementStr = achievementlist.Split ('/');
			string achievementn = achievementStr [currentLevelIndex];
			string[] achievement = achievementn.Split ('|');

			// Reads exactly two rewards; a tier with fewer than two '|' parts throws
			// IndexOutOfRangeException.
			for(int i = 0; i < 2; ++i)
			{
				Image achievementImage = back.transform.Find ("achievement" + i).GetComponent<Image> ();
				Text achievementText = achievementImage.transform.Find ("Text").GetComponent<Text> ();
				string achievementStrAll = achievement [i];
				string[] achievementItem = achievementStrAll.Split (',');
				int taskEnumType = int.Parse (achievementItem [0]);
				//1道具//2金币3晶石
				string imagePath = "Textures/Play/play_icon_kuang_3";
				// An unknown reward type keeps the default frame image and leaves the text as it
				// was.
				if (taskEnumType == 1) {
					int achievementType = int.Parse (achievementItem [1]);
					imagePath = propData [achievementType] ["headimage"].ToString ();
					achievementText.text = "x" + int.Parse (achievementItem [2]).ToString ();
				} else if(taskEnumType == 2) {
					imagePath = "Textures/Shop/shop_btn_jinbi_icon_2";
					achievementText.text = "x" + int.Parse (achievementItem [1]).ToString ();
				} else if(taskEnumType == 3) {
					imagePath = "Textures/Shop/shop_btn_huobi_icon_2";
					achievementText.text = "x" + int.Parse (achievementItem [1]).ToString ();
				}
				Sprite imagesp =new Sprite();
				imagesp = Resources.Load (imagePath, imagesp.GetType()) as Sprite;
				achievementImage.sprite = imagesp;
			}
		} else {
			// Top level: no button, no rewards, and fixed completion text.
			light.SetActive (false);
			text_count.text = "最高级";
			button_btn.gameObject.SetActive (false);
			text_info.text = "您已达成最高级任务！";
			for (int i = 0; i < 2; ++i) {
				GameObject achievementImage = back.transform.Find ("achievement" + i).gameObject;
				achievementImage.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Grants the rewards of the current tier, records the claim, then redraws and re-sorts every
	/// card.
	/// </summary>
	void onClickReceiveButton(GameObject obj, int type, int sortid)
	{
		ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");
		Debug.Log (obj.name);
		int index = int.Parse(obj.name);
		//改值
		Achieve (type, sortid, index);
		// Achieve must run before these setters because it reads the current level to choose the
		// reward tier.
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetIsGetChengjiu (type, sortid, 2);
		ObreFen.Singleton<EntityMgr>.Instance.getPlayer().SetAchieverLevel (type, sortid, 1);

		// InitItemData refreshes every card's content, then RefreshItemPos moves the cards to
		// their sorted slots.
		InitItemData ();
		RefreshItemPos ();
	}
	/// <summary>
	/// Pays out the two rewards of the player's current tier for this row. Reward types 1, 2 and 3
	/// go to the player's setters; other types do nothing.
	/// </summary>
	void Achieve(int type, int sortid, int index){
		int lv = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(type, sortid);
		int lvIndex = lv;
		if (lv == 0) {
		} else {
			lvIndex = lvIndex - 1;
		}
		// Uses the row index directly, not the row's id field.
		string achievementlist = m_JsonAchievementTesk [index] ["achieve"].ToString ();
		string[] achievementStr = achievementlist.Split ('/');
		string achievementn = achievementStr [lvIndex];
		string[] achievement = achievementn.Split ('|');
		for (int i = 0; i < 2; ++i) {
			string achievementStrAll = achievement [i];
			string[] achievementItem = achievementStrAll.Split (',');
			int taskEnumType = int.Parse (achievementItem [0]);
			//1道具//2金币3晶石
			if (taskEnumType == 1) {
				int achievementType = int.Parse (achievementItem [1]);
				int achievementValue = int.Parse (achievementItem [2]);
				// Only prop ids 0, 1 and 2 map to a setter; other ids are skipped.
				if (achievementType == 0) {
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().SetRoleDaoDanCount (achievementValue);
				} else if (achievementType == 1) {
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().SetPropDashCount (achievementValue);
				} else if (achievementType == 2) {
					ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().SetRoleHuoLiYuanZhuCount (achievementValue);
				} 

			} else if (taskEnumType == 2) {
				int net_gold = int.Parse (achievementItem [1]);
				ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().SetGameGoldCount (net_gold);
			} else if (taskEnumType == 3) {
				int net_jewel = int.Parse (achievementItem [1]);
				ObreFen.Singleton<EntityMgr>.Instance.getPlayer ().SetGameJewelCount (net_jewel);
			}
		}
	}

	/// <summary>
	/// Shows the front or the back of a card and sets the background sprite, with variant 2 at
	/// level 6 and above.
	/// </summary>
	void ResetItemData(GameObject item, bool isFace)
	{
		int index = int.Parse(item.name);
		string id = m_JsonAchievementTesk[index]["id"].ToString();
		int idd = int.Parse(id);

		GameObject front = item.transform.Find ("front").gameObject;
		GameObject back = item.transform.Find ("back").gameObject;

		int celeType = int.Parse(m_JsonAchievementTesk[idd]["type"].ToString());
		int celeSortId = int.Parse(m_JsonAchievementTesk[idd]["sortid"].ToString());
		int currentLevel= ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(celeType, celeSortId);
		int chengjiuCount = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(celeType, celeSortId);

		// Cards at level 0 keep the material set on the prefab; any level above 0 clears it to
		// null.
		if (currentLevel > 0) {
			item.GetComponent<Image> ().material = null;
			front.transform.Find ("iconback").GetComponent<Image> ().material = null;
			front.transform.Find ("Image").GetComponent<Image>().material = null;
			front.transform.Find("Image1").GetComponent<Image>().material = null;
		}


		if (!isFace) {
			front.gameObject.SetActive(false);
			back.gameObject.SetActive(true);
			string iconPath = "Textures/renwu/renwu_beiban_1";
			if (currentLevel < 6) {
				iconPath = "Textures/renwu/renwu_beiban_1";
			} else {
				iconPath = "Textures/renwu/renwu_beiban_2";
			}
			Sprite sp =new Sprite();
			sp= Resources.Load (iconPath, sp.GetType()) as Sprite;
			item.GetComponent<Image> ().sprite = sp;
		}else{
			front.gameObject.SetActive(true);
			back.gameObject.SetActive(false);
			string iconPath = "Textures/renwu/renwu_diban_1";
			if (currentLevel < 6) {
				iconPath = "Textures/renwu/renwu_diban_1";
			} else {
				iconPath = "Textures/renwu/renwu_diban_2";
			}
			Sprite sp =new Sprite();
			sp= Resources.Load (iconPath, sp.GetType()) as Sprite;
			item.GetComponent<Image> ().sprite = sp;
		}
	}

	void Update()
	{
		// Drives each card's flip. When TaskFlipBack has played through (normalizedTime of 1 or
		// more), the content is switched to the face stored in _isFace and TaskFlipFront is
		// played. When TaskFlipFront has played through, the card goes back to idle and accepts
		// taps again.
		foreach (GameObject obj in m_ListItem) {
			int index = int.Parse (obj.name);

			if (!_isFace [index]) {
				AnimatorStateInfo stateInfoFront = obj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0);
				if (stateInfoFront.nameHash == ANISTS_flipBack && stateInfoFront.normalizedTime >= 1) {
					ResetItemData (obj, false);
					obj.GetComponent<Animator> ().Play ("TaskFlipFront");
				} else if (stateInfoFront.nameHash == ANISTS_flipFront && stateInfoFront.normalizedTime >= 1) {
					obj.GetComponent<Animator> ().Play ("TaskFlipIdle");
					_isActorComp [index] = false;
				}
			} else {
				AnimatorStateInfo stateInfoBack = obj.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0);
				if (stateInfoBack.nameHash == ANISTS_flipBack && stateInfoBack.normalizedTime >= 1) {
					ResetItemData (obj, true);
					obj.GetComponent<Animator> ().Play ("TaskFlipFront");
				} else if (stateInfoBack.nameHash == ANISTS_flipFront && stateInfoBack.normalizedTime >= 1) {
					obj.GetComponent<Animator> ().Play ("TaskFlipIdle");
					_isActorComp [index] = false;
				}
			}
		}
		TouchInput ();
	}

	void TouchInput()
	{
		// Only finger 0 is handled; a return inside the loop exits the whole method.
		foreach (Touch _touch in Input.touches) {
			if (_touch.fingerId == 0) {
				if (_touch.phase == TouchPhase.Began) {
					m_nStartPosX = _touch.position.x;
					m_nIsCanDrag = true;
					_isTouchMove = false;
				}
				if (_touch.phase == TouchPhase.Moved) {
					if (!m_nIsCanDrag) {
						return;
					}
					_isTouchMove = true;
					float dragV = _touch.position.x - m_nStartPosX;
					// A 40-pixel threshold: a press at x 500 dragged to 450 gives -50 and moves to
					// the next page, then dragging is blocked until the next touch begins.
					if (dragV < -40) {
						if (_selectPage >= _maxPage - 1) {
							return;
						} else {
							_selectPage = _selectPage + 1;
							m_nIsCanDrag = false;
							ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");
						}
					} else if (dragV > 40) {
						if (_selectPage <= 0) {
							return;
						} else {
							_selectPage = _selectPage - 1;
							m_nIsCanDrag = false;
							ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");
						}
					}
				} else if (_touch.phase == TouchPhase.Ended) {
					m_nIsCanDrag = false;
					_isTouchMove = false;
				}
			}
		}
	}

	/// <summary>
	/// The mouse counterpart of TouchInput, with a 20-pixel threshold. It does not set
	/// _isTouchMove.
	/// </summary>
	void MouseInput()
	{
		if (Input.GetMouseButtonDown (0)) {
			m_nStartPosX = Input.mousePosition.x;
			m_nIsCanDrag = true;
		}

		if (Input.GetMouseButton (0)) {
			if (!m_nIsCanDrag) {
				return;
			}
			float dragV = Input.mousePosition.x - m_nStartPosX;
			if (dragV < -20) {
				if (_selectPage >= _maxPage - 1) {
					return;
				} else {
					_selectPage = _selectPage + 1;
					m_nIsCanDrag = false;
					ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");
				}
			} else if (dragV > 20) {
				if (_selectPage <= 0) {
					return;
				} else {
					_selectPage = _selectPage - 1;
					m_nIsCanDrag = false;
					ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("ui_click");
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			m_nIsCanDrag = false;
		}
	}

	public void ButtonLeftRightClick(GameObject click)
	{
		// Chooses the direction by the clicked object's name and does nothing at either end of the
		// page range.
		if (click.name.Equals ("BtnLeft")) {
			if (_selectPage <= 0) {
				return;
			} else {
				_selectPage = _selectPage - 1;
			}
		} else if (click.name.Equals ("BtnRight")) {
			if (_selectPage >= _maxPage - 1) {
				return;
			} else {
				_selectPage = _selectPage + 1;
			}
		}
	}

	void LateUpdate()
	{
		// Each frame moves the panel 15% of the way toward its target, which is x = -2272 for page
		// 2.
		m_nPanelMove.localPosition = Vector3.Slerp(m_nPanelMove.localPosition, new Vector3(-_selectPage * 1136, 0, 0), 0.15f);
	}

	public override ObreFen.EnumUIType GetUIType()
	{
		return ObreFen.EnumUIType.UIAchievementTask;
	}

	/// <summary>
	/// Always returns 1.
	/// </summary>
	public int Chengjiu(){
		return 1;
	}
}
