/*
 * Task panel with a scrolling column of every configured map and three task slots for the selected
 * map. Start finds template objects by hierarchy path, loads map config and the player's current
 * map, clones one map item per map and three slot items, then wires the close button. OnEnable
 * binds the camera and subscribes to CHANGE_TASK_MAP. OnLoadData and that handler set m_nCurrMap
 * and m_CurrTaskSelect, then redraw both lists. ResetTaskData also refreshes the overall counter.
 * Buying a slot's task spends jewels, flags the slot, opens the settlement UI and redraws. On
 * close, a map change since opening opens the load UI.
 */
using UnityEngine;
using System;
using ObreFen;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using GameStats;

public class UITask : UIBase
{
	public Button _closeBtn; 
	public GameObject m_DownArrow;
	public GameObject m_UpArrow;

	public Text m_TaskCount;

	/// <summary>
	/// Map whose tasks are shown in the three slots.
	/// </summary>
	private int m_nCurrMap = 0;
	/// <summary>
	/// Map id recorded when the panel loaded; onCloseBtn compares it with m_nCurrMap to decide
	/// whether a load screen is needed.
	/// </summary>
	private int m_nMorrMap = 0;
	private RectTransform m_PanelMoveRectTransform;

	private List<GameObject> m_MapListItem = new List<GameObject> ();
	private List<GameObject> m_ShowTaskItem = new List<GameObject> ();

	private GameObject m_nMapItem;
	private JsonData m_JsonMapsInfo;

	private int m_nMapCount = 0;
	private int m_TasksCount = 0;

	private GameObject m_nShowTaskItem;
	private JsonData m_JsonTask;
	private JsonData m_JsonTaskID;

	/// <summary>
	/// Index of the highlighted map item; kept equal to m_nCurrMap whenever the map changes.
	/// </summary>
	private int m_CurrTaskSelect = 0;

	private void Start()
	{
		InitUI ();
		InitData ();
		ShowMapItemList ();
		CreateTaskList ();
		if (_closeBtn != null) {
			_closeBtn.onClick.AddListener(onCloseBtn);
		}
	}

	private void InitCamera()
	{
		GameObject cur_main_camera = GlobalConsts.GetMainCameraGameObject();
		this.gameObject.GetComponent<Canvas>().worldCamera = cur_main_camera.GetComponent<Camera>();
		this.gameObject.GetComponent<Canvas>().planeDistance = 10;
	}

	private void OnEnable()
	{
		InitCamera ();
		// The listener is added on every enable and removed only in onCloseBtn.
		NotificationCenter.Get().AddEventListener ((uint)GameStats.EventID.CHANGE_TASK_MAP, NotificationChanageMap);
	}

	protected override void OnLoadData()
	{
		m_nCurrMap = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMapID (0);
		m_nMorrMap = m_nCurrMap;

		m_CurrTaskSelect = m_nMorrMap;
		ResetMapData ();
		ResetTaskData ();
	}

	private void onCloseBtn()
	{
		NotificationCenter.Get().RemoveEventListener ((uint)GameStats.EventID.CHANGE_TASK_MAP, NotificationChanageMap);
		Singleton<UIManager>.Instance.CloseUI(EnumUIType.UITask);
		// Changing the map while the panel is open opens the load UI on close.
		if (m_nMorrMap != m_nCurrMap) {
			m_nMorrMap = m_nCurrMap;
			Singleton<UIManager>.Instance.OpenUI(EnumUIType.UILoad);
		}
	}

	void InitData()
	{
		m_JsonMapsInfo = Singleton<JsonConfigManager>.Instance.mapsInfo();
		m_nMapCount = m_JsonMapsInfo.Count;

		m_nCurrMap = Singleton<EntityMgr>.Instance.getPlayer ().GetGameMapID (0);
		m_nMorrMap = m_nCurrMap;
	}

	private void InitUI()
	{
		// These paths must match the prefab hierarchy; if Find returns null, reading gameObject
		// throws a NullReferenceException.
		m_nMapItem = this.gameObject.transform.Find("ImageBg/Left/MiniMapMaskImage/PanelMove/MapItem").gameObject;
		m_PanelMoveRectTransform = this.gameObject.transform.Find ("ImageBg/Left/MiniMapMaskImage/PanelMove").gameObject.GetComponent<RectTransform> ();

		m_nShowTaskItem = this.gameObject.transform.Find ("ImageBg/Left/Tasks/TaskMaskImage/TaskItem").gameObject;
	}

	private void NotificationChanageMap(Notification e)
	{
		EventReTaskList Msg = e.param as EventReTaskList;
		if (Msg != null) {
			m_nCurrMap = Msg.MapID;
			m_CurrTaskSelect = m_nCurrMap;
			ResetMapData ();
			ResetTaskData ();
		}
	}


	/// <summary>
	/// 展示地图列表
	/// </summary>
	void ShowMapItemList()
	{
		// The item name stores the map index as text, and the click delegate and ResetMapData
		// parse it back.
		int index_name = 0;
		for (int i = 0; i < m_nMapCount; i++) {
			
			GameObject item = Instantiate (m_nMapItem);
			item.name = index_name.ToString ();
			item.transform.SetParent (m_nMapItem.transform.parent);
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive (true);
			index_name++;

			m_MapListItem.Add (item);

			// Map image paths are numbered from 1, so map 0 loads renwu_map_1.
			string imagepath = "Textures/renwu_map/renwu_map_"+ (i + 1);
			Image mapImage = item.transform.FindChild("ImgMap").GetComponent<Image>();
			Sprite image = new Sprite();
			image = Resources.Load(imagepath, image.GetType()) as Sprite;
			mapImage.sprite = image;

			Text mapNameText = item.transform.FindChild ("MapName").GetComponent<Text> ();
			mapNameText.text = m_JsonMapsInfo [i] ["mapname"].ToString ();

			Button itembtn = item.GetComponent<Button> ();
			// The delegate captures the item and reads its name when clicked, so each button
			// reports its own map index.
			itembtn.onClick.AddListener (delegate(){
				int buttonclick = int.Parse(item.name);
				ClickButton(item,buttonclick);
			});
		}
		ResetMapData ();
	}

	private void CreateTaskList()
	{
		// There are three fixed slots, each 150 units lower: slot 0 at y -10, slot 1 at -160, slot
		// 2 at -310.
		for (int i = 0; i < 3; i++) {
			GameObject item = Instantiate (m_nShowTaskItem);
			item.name = i.ToString ();

			Text item_info = item.transform.FindChild ("Txt_info").GetComponent<Text> ();
			// This placeholder text is replaced by the ResetTaskData call at the end.
			item_info.text = "完成任务" + (i+1);

			item.transform.SetParent (m_nShowTaskItem.transform.parent);
			item.transform.localEulerAngles = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.SetActive (true);

			item.transform.localPosition = new Vector3 (0,-10-i*150, 0);

			m_ShowTaskItem.Add (item);

			GameObject btn_use = item.transform.Find ("Btn_use").gameObject;
			Button btn_useBtn = btn_use.GetComponent<Button> ();
			btn_useBtn.onClick.AddListener (delegate() {
				// GetTasksData(map, slot) is the slot's progress index into its comma-separated
				// taskId list. For example, with "4,7,9" and progress 1, task 7 is looked up in
				// m_JsonTask.
				int cur_task_index = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(m_nCurrMap,int.Parse(item.name));
				string taskdata = m_JsonTaskID[int.Parse(item.name)]["taskId"].ToString();
				string[] tasks = taskdata.Split(',');


				// A slot whose progress has reached the list length is complete, and the click
				// does nothing.
				if(cur_task_index < tasks.Length)
				{
					int curr_index = int.Parse(tasks[cur_task_index]);
					string needmoney = m_JsonTask[curr_index]["needmoney"].ToString();
					int price = int.Parse(needmoney);

					int own_player_money = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount;
					if(own_player_money >= price)
					{
						//移除钱数
						Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(-price);
						//显示规则
						Singleton<EntityMgr>.Instance.getPlayer().m_nTaskListType[int.Parse(item.name)] = true;
						//进行结算展示
						Singleton<UIManager>.Instance.OpenUI(EnumUIType.UITaskSettlement, true);
						ResetTaskData();
					}else{
						// Without enough jewels, a UIWindow is opened with this UI's type instead
						// of buying.
						Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), 3, 0);
					}
				}
			});
		}
		ResetTaskData ();
	}


	/// <summary>
	/// 点击按钮
	/// </summary>
	/// <param name="item">承载该按钮物体</param>
	/// <param name="click">按钮选择号</param>
	public void ClickButton(GameObject item,int click)
	{
		// Clicking the already highlighted map does nothing; any other map opens UIMap with its
		// index.
		if (m_CurrTaskSelect == click) {
			return;
		}
		Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIMap, click);
	}

	private void ResetMapData()
	{
		// Each map row takes 160 units, less 10 overall: 5 maps give a height of 790.
		m_PanelMoveRectTransform.sizeDelta = new Vector2 (344,-10+160*m_nMapCount);

		int ShowMapMiniIndex = 0;
		// Selections 0 to 2 keep the list at the top. Selection 4 scrolls by 2 rows to y 320, so
		// the selected map is the third visible row.
		if (m_CurrTaskSelect < 3) {
			ShowMapMiniIndex = 0;
		} else {
			ShowMapMiniIndex = m_CurrTaskSelect-2;
		}

		m_PanelMoveRectTransform.localPosition = new Vector3 (m_PanelMoveRectTransform.localPosition.x, ShowMapMiniIndex * 160, m_PanelMoveRectTransform.localPosition.z);

		foreach (GameObject item in m_MapListItem) {
			int ID = int.Parse (item.name);
			// Row y is -10-ID*160, so ID 2 sits at -330.
			item.transform.localPosition = new Vector3 (0, -10-ID*160, 0);

			string mapIconImagePath = string.Empty;
			if (ID == m_CurrTaskSelect) {
				mapIconImagePath = "Textures/Task/task_ui_ditudikuang_gaoliang";
				Text mapNameText = item.transform.Find ("MapName").GetComponent<Text> ();
				mapNameText.color = new Color (255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
				mapNameText.fontSize = 25;
			} else {
				mapIconImagePath = "Textures/Task/task_ui_ditudikuang";
				Text mapNameText = item.transform.Find ("MapName").GetComponent<Text> ();
				mapNameText.color = new Color (22.0f/255.0f, 81.0f/255.0f, 126.0f/255.0f, 255.0f/255.0f);
				mapNameText.fontSize = 22;
			}

			// A locked value of 1 hides the mask; any other value shows it.
			int mapLocked = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(ID,0);
			if(mapLocked == 1)
			{
				item.transform.Find ("ImageMask").gameObject.SetActive(false);
			}else{
				item.transform.Find ("ImageMask").gameObject.SetActive(true);
			}

			Image mapIconImage = item.GetComponent<Image> ();
			Sprite image = new Sprite();
			image = Resources.Load(mapIconImagePath, image.GetType()) as Sprite;
			mapIconImage.sprite = image;

			Text CurrentTaskCount = item.transform.Find("TxtCurrent").GetComponent<Text>();
			int curr_map_task_counter = 0;
			// Progress is summed over the three slots and shown against the map's total task
			// count.
			for (int i = 0; i < 3; i++) {
				int curr_map_task_i_counter = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(ID,i);
				curr_map_task_counter += curr_map_task_i_counter;
			}
			CurrentTaskCount.text = curr_map_task_counter + "/" + Singleton<JsonConfigManager>.Instance.task(ID).Count;
		}
	}

	private void ResetTaskData()
	{
		// Both configs are reloaded for the current map so that slot lookups and purchases use the
		// same data.
		m_JsonTask = Singleton<JsonConfigManager>.Instance.task(m_nCurrMap);
		m_JsonTaskID = Singleton<JsonConfigManager>.Instance.taskID(m_nCurrMap);
		foreach (GameObject item in m_ShowTaskItem) {
			int ID = int.Parse (item.name);
			int curr_task_index = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(m_nCurrMap,ID);
			string taskdata = m_JsonTaskID[ID]["taskId"].ToString();
			string[] tasks = taskdata.Split(',');
			string imagepath = "Textures/Task/task_icon_5";
			// A slot with remaining tasks shows its button, price, info and the icon for its
			// typeid. A finished slot hides the button and price and uses icon 5.
			if(curr_task_index < tasks.Length)
			{
				GameObject btn_use = item.transform.Find ("Btn_use").gameObject;
				btn_use.SetActive(true);

				GameObject Txt_pricebg = item.transform.Find ("Txt_pricebg").gameObject;
				Txt_pricebg.SetActive(true);

				int curr_index = int.Parse(tasks[curr_task_index]);
				
				Text item_info = item.transform.Find ("Txt_info").gameObject.GetComponent<Text> ();
				item_info.text = m_JsonTask[curr_index]["info"].ToString();
				
				string type = m_JsonTask[curr_index]["typeid"].ToString();
				imagepath = "Textures/Task/task_icon_" + type;
				
				Text pirceLab = item.transform.Find ("Txt_pricebg/Txt_price").gameObject.GetComponent<Text>();
				pirceLab.text = m_JsonTask[curr_index]["needmoney"].ToString();
			}else{
				GameObject btn_use = item.transform.Find ("Btn_use").gameObject;
				btn_use.SetActive(false);
				
				GameObject Txt_pricebg = item.transform.Find ("Txt_pricebg").gameObject;
				Txt_pricebg.SetActive(false);
				
				Text item_info = item.transform.Find ("Txt_info").gameObject.GetComponent<Text> ();
				item_info.text = "任务已完成";

				imagepath = "Textures/Task/task_icon_5";
			}
			
			Image itemImg = item.transform.Find ("Img_icon").GetComponent<Image> ();
			Sprite image = new Sprite();
			image = Resources.Load(imagepath, image.GetType()) as Sprite;
			itemImg.sprite = image;
		}

		InitTaskData ();
	}

	void InitTaskData()
	{
		int indexs = 0;
		int maxcons = 0;

		// The overall counter sums slot progress across every map against every map's task count.
		for (int i = 0; i < Singleton<JsonConfigManager>.Instance.mapsInfo ().Count; i++) {
			int cur_map_cons = Singleton<JsonConfigManager>.Instance.task(i).Count;
			maxcons += cur_map_cons;

			for (int j = 0; j < 3; j++) {
				int curr_map_user = Singleton<EntityMgr>.Instance.getPlayer().GetTasksData(i,j);
				indexs += curr_map_user;
			}
		}
		m_TaskCount.text = indexs + "/" + maxcons;
	}

	void FixedUpdate()
	{
		// The down arrow is hidden once the panel scrolls past (map count - 3) * 160 - 10; with 5
		// maps that is y 310.
		if (m_PanelMoveRectTransform.localPosition.y > ((m_nMapCount - 3) * 160-10)) {
			m_DownArrow.gameObject.SetActive (false);
		} else {
			m_DownArrow.gameObject.SetActive (true);
		}

		// The up arrow is hidden near the top, where y is below 10.
		if (m_PanelMoveRectTransform.localPosition.y < 10) {
			m_UpArrow.gameObject.SetActive (false);
		} else {
			m_UpArrow.gameObject.SetActive (true);
		}
	}

	//定义本层UI唯一类型标识
	public override EnumUIType GetUIType()
	{
		return EnumUIType.UITask;
	}

	void onYesCallBack()
	{
		Debug.Log ("onYesCallBack");
	}

	void onCancelCallBack()
	{
		Debug.Log ("onCancelCallBack");
	}

	public void ClickMe()
	{
		Debug.Log ("ClickMe");
	}
}
