/*
 * Runs a carousel-style map picker in which three clones of a map item, named "0", "1" and "2",
 * show the previous, current and next map from the maps JSON. A swipe or Left/Right tweens the
 * clones, and onMoveComplete then redraws them around the new index through SetDepthAndPosition.
 * SetDepthAndPosition snaps the clones back to fixed slots, picks unlocked or locked art, fills
 * the name and info texts and refreshes the use/buy button. m_CurrSelectMap is the browsed index
 * shared by the drag handlers, buttons and purchase logic, and m_nButtonLeftRightMove blocks new
 * moves and pauses the FixedUpdate line/frame reveal until the redraw runs. ClickButton either
 * makes an owned map current or charges for it by buy type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;
using ObreFen;

/// <summary>
/// UIMap.cs
/// Description:地图选择界面
/// </summary>
public class UIMap : UIBase, IBeginDragHandler
, IDragHandler, IEndDragHandler
{
    public Button _closeBtn;
    public Button _RoleUseBtn;

    public GameObject m_nJewelImageObj;//宝石
    public GameObject m_nPriceObj;
	public GameObject m_nUseObj;
	public Button m_nBtnLeft;
	public Button m_nBtnRight;

    public UnityEngine.UI.Text m_nMapName;

	public Image _lineLeft;
	public Image _lineRight;

	public Transform _frameLeft;
	public Transform _frameRight;

	public Text _textLeft;
	public Text _textRight;

	List<GameObject> m_nMapList = new List<GameObject>();
    private JsonData m_JsonMapsInfo;
	RectTransform m_PanelMoveRectTransform;

	bool m_nIsCanDrag = true;
	/// <summary>
	/// Used in SetDepthAndPosition as y = -30 + |100 * (1 - slot)|, so slot 1 sits at -30 and slots
	/// 0 and 2 sit at 70.
	/// </summary>
	int m_nCurrMapHight = 100;
	int m_nOhterMapHight = 30;
	GameObject m_nMapItem;

	int m_nMaxMapCount;
	/// <summary>
	/// Index of the map being browsed; SetDepthAndPosition, InitUseButton and ClickButton all read
	/// this field.
	/// </summary>
	int m_CurrSelectMap;
	/// <summary>
	/// The player's in-use map id, reread from the player in InitData and ResetData.
	/// </summary>
	int m_CurrSelectedMap;

	Vector3 m_nStartPos;
	bool m_nOnDrag = false;
	bool m_nOnChange = false;
	bool m_nButtonLeftRightMove = false;
    
    private bool m_nIsChooseMap;//是否点击了选择地图

	/// <summary>
	/// Set only when the screen was opened with a parameter; onCloseBtn uses it to choose between
	/// posting a task event and opening the level screen.
	/// </summary>
	private bool m_nIsHaveData;


	public int lineSpeed = 7;

	private float _lineLeftTime = 0f;
	private float _frameLeftTime;
	private float _lineRightTime;
	private float _frameRightTime;
	/// <summary>
	/// Start value for the right line's timer, so the right line begins filling after the left one:
	/// at lineSpeed 7 it takes about 0.8 / 7 ≈ 0.11 s of accumulated time to reach 0.
	/// </summary>
	float _timeDis = -0.8f;
	GameModel _gameModel;

	void Start()
	{
		// InitData has to run before ShowMapItem, because ShowMapItem ends in ResetData, whose
		// redraw reads the map template, the maps JSON and the map count loaded here.
		InitData();
		InitUI();
		ShowMapItem();
        //判断关闭按钮是否为空
        if (null != _closeBtn)
        {
            //为关闭按钮添加一个监听
            _closeBtn.onClick.AddListener(onCloseBtn);
        }
    }
	void InitCamera(){
		GameObject camera = GlobalConsts.GetMainCameraGameObject ();
		// The canvas renders through the main camera at plane distance 10; this runs from
		// OnEnable, so every reopen rebinds the camera.
		gameObject.GetComponent<Canvas> ().worldCamera = camera.GetComponent<Camera> ();
		gameObject.GetComponent<Canvas> ().planeDistance = 10;
	}
	void OnEnable(){
		// Restarts the reveal animation each time the screen is shown: the lines and frames go
		// back to empty and both info texts become fully transparent.
		_lineLeftTime = 0f;
		_frameLeftTime = 0f;
		_lineRightTime = _timeDis;
		_frameRightTime = 0f;
		_textLeft.color = new Color (0.513f, 0.925f, 0.923f, 0f);
		_textRight.color = new Color (0.513f, 0.925f, 0.923f, 0f);
		InitCamera ();
	}
	private IEnumerator UIScale()
	{
		// Waits 0.02 s, then adds ScaleIn to the object named "ImageBg" that GameObject.Find
		// returns from anywhere in the active scene.
		yield return new WaitForSeconds(0.02f);
		GameObject obj = GameObject.Find("ImageBg");
		obj.AddComponent(typeof(ScaleIn));
	}
    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
		SingletonMono<SoundMgr> .Instance .SoundPlay ("ui_show", false, 1f);
        //检查存储链表中的数量(用于记录UI中传递的参数)
        if (GetCallFunUI().Count == 0)
        {
            //没传参数
			SetDepthAndPosition(m_CurrSelectedMap);
        }
        else
        {
            //UI传递过来的参数
            int UIParams = int.Parse(GetCallFunUI()[0]);
            m_nIsHaveData = true;
            // The field is set before the redraw because SetDepthAndPosition draws around
            // m_CurrSelectMap.
            m_CurrSelectMap = UIParams;
            SetDepthAndPosition(m_CurrSelectMap);
            //清空参数列表数据
            Singleton<UIManager>.Instance.ClearParams();
        }
        //是否点击了选择地图
        m_nIsChooseMap = false;
		_gameModel = Singleton<GameModel>.Instance;

        // Opens UIRedVersion with argument 6, after a 0.1 s delay, only when player switch 6 is 1
        // and red version 6 is not yet bought.
        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[6] == 1&&
            Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(6) == 0)
        {
            StartCoroutine(ShowUIRedVersion());
        }
    }
    private IEnumerator ShowUIRedVersion()
    {
        yield return new WaitForSeconds(0.1f);
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRedVersion, 6);
    }
    /// <summary>
    /// 返回按钮事件
    /// </summary>
    private void onCloseBtn()
    {
		SingletonMono<SoundMgr> .Instance .SoundPlay ("ui_close", false, 1f);

		// Resetting before closing makes the next open show the in-use map rather than the last
		// one browsed.
		ResetData();

        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIMap);
		// Opened without a parameter, the level screen opens only if a map was used or bought
		// during this visit; opened with a parameter, a NotifyClickTask event carrying the
		// player's current map id is posted instead.
		if (!m_nIsHaveData) { 
			//是否点击了选择地图
			if (m_nIsChooseMap)
			{
				//判断是否调用了关卡界面 没调用就显示关卡界面
				Singleton<UIManager>.Instance.OpenUI(EnumUIType.UILoad);
				m_nIsChooseMap = false;
			}
		} else {
			EventReTaskList eventReTaskList = new EventReTaskList();
			eventReTaskList.MapID = Singleton<EntityMgr> .Instance .getPlayer().GetGameMapID(0);
			NotificationCenter.Get().PostDispatchEvent((uint) NotificationID.NotifyClickTask, eventReTaskList);
		}
		// Cleared so that the next open starts out in the no-parameter mode.
		m_nIsHaveData = false;
	}

    // Loading the data from the jsons.
    private void InitData()
    {
		// The template stays in the scene; ShowMapItem clones it under the same parent.
		m_nMapItem = gameObject.transform.Find ("ImageBg/EnhanceScrollView/MapItem").gameObject;
		m_JsonMapsInfo = Singleton<JsonConfigManager>.Instance.mapsInfo ();
		m_nMaxMapCount = m_JsonMapsInfo.Count;
		//得到当前选中地图索引
		m_CurrSelectedMap = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID (0);

		m_CurrSelectMap = m_CurrSelectedMap;

	}
	private void InitUI()
	{
        
    }
	void ShowMapItem(){
		// Exactly three clones are made, and their names "0" to "2" are parsed later to tell each
		// slot's role: previous, current and next.
		for (int i = 0; i < 3; i++) {
			GameObject bag = Instantiate (m_nMapItem);
			bag.name = i.ToString();
			bag.transform.SetParent(m_nMapItem.transform.parent);
			bag.transform.localEulerAngles = Vector3.zero;
			bag.transform.localScale = Vector3.one;
			bag.SetActive(true);
			m_nMapList.Add(bag);
			bag.transform.localPosition = new Vector3 (0f, -m_nOhterMapHight, 0f);
		}
		// ResetData ends in the first redraw, which places and fills the clones.
		ResetData ();
	}
	void SetDepthAndPosition(int id){
		foreach (GameObject obj in m_nMapList) { 
			int num = int.Parse(obj.name);
			// x = -568 + slot * 568 gives -568, 0 and 568; y gives 70, -30 and 70, so the current
			// map sits lower and in the middle.
			obj.transform.localPosition = new Vector3(-568+(num*568), -m_nOhterMapHight+Mathf.Abs(m_nCurrMapHight * (1 - num)), 0);
		}
		string dataName;

		// The previous index wraps around: with 5 maps and current 0, num1 is 4.
		int num1 = m_CurrSelectMap - 1;
		if (num1 == -1) {
			num1 = m_nMaxMapCount - 1;
		} 
		int islock = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (num1);
		Image num1Image = m_nMapList[0].transform.GetComponent<Image>();
		Sprite num1Sprite = new Sprite();
		Transform num1Lock = m_nMapList [0].transform.Find ("Lock").transform;
		// A lock value of 1 means the map is owned; it then shows "mapimage" with the Lock overlay
		// hidden, while any other value shows "lockmapimage" with the overlay visible.
		bool num1Active = islock == 1 ? false : true;
		if (!num1Active) {
			dataName = "mapimage";
		} else {
			dataName = "lockmapimage";
		}
        string num1ImageStr = m_JsonMapsInfo[num1][dataName].ToString();
		num1Sprite = Resources.Load(num1ImageStr, num1Sprite.GetType()) as Sprite;
		num1Image.sprite = num1Sprite;
		num1Lock.gameObject.SetActive (num1Active);
		m_nMapList[0].transform.localScale = new Vector3 (0.75f, 0.75f, 1f);

		int islock2 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (m_CurrSelectMap);
		Image num2Image = m_nMapList[1].transform.GetComponent<Image>();
		Sprite num2Sprite = new Sprite();
		Transform num2Lock = m_nMapList [1].transform.Find ("Lock").transform;
		bool num2Active = islock2 == 1 ? false : true;
		if (!num2Active) {
			dataName = "mapimage";
		} else {
			dataName = "lockmapimage";
		}
        string num2ImageStr = m_JsonMapsInfo[m_CurrSelectMap][dataName].ToString();
		num2Sprite = Resources.Load(num2ImageStr, num2Sprite.GetType()) as Sprite;
		num2Image.sprite = num2Sprite;
		num2Lock.gameObject.SetActive (num2Active);
		m_nMapList[1].transform.localScale = new Vector3 (1f, 1f, 1f);

		// The next index wraps around with modulo: with 5 maps and current 4, num3 is (4 + 1) % 5
		// = 0.
		int num3 = (m_CurrSelectMap + 1) % m_nMaxMapCount;
		int islock3 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (num3);
		Image num3Image = m_nMapList[2].transform.GetComponent<Image>();
		Sprite num3Sprite = new Sprite();
		Transform num3Lock = m_nMapList [2].transform.Find ("Lock").transform;
		bool num3Active = islock3 == 1 ? false : true;
		if (!num3Active) {
			dataName = "mapimage";
		} else {
			dataName = "lockmapimage";
		}
        string num3ImageStr = m_JsonMapsInfo[num3][dataName].ToString();
		num3Sprite = Resources.Load(num3ImageStr, num3Sprite.GetType()) as Sprite;
		num3Image.sprite = num3Sprite;
		num3Lock.gameObject.SetActive (num3Active);
		m_nMapList[2].transform.localScale = new Vector3 (0.75f, 0.75f, 1f);

       
        m_nMapName.text = m_JsonMapsInfo[m_CurrSelectMap]["mapname"].ToString();
		_textLeft.text = (m_JsonMapsInfo [m_CurrSelectMap] ["info1"].ToString ());
		_textRight.text = (m_JsonMapsInfo [m_CurrSelectMap] ["info2"].ToString ());
		//容器大小随自动调整
		_textLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(187, _textLeft.preferredHeight);
		_textRight.GetComponent<RectTransform>().sizeDelta = new Vector2(187, _textRight.preferredHeight);


		string left = m_JsonMapsInfo [m_CurrSelectMap] ["info1"].ToString ();
		string right = m_JsonMapsInfo [m_CurrSelectMap] ["info2"].ToString ();
		// An info value of "NA" hides that side's connecting line.
		if (left == "NA") {
			_lineLeft.gameObject.SetActive (false);
		} else {
			_lineLeft.gameObject.SetActive (true);
		}
		if (right == "NA") {
			_lineRight.gameObject.SetActive (false);
		} else {
			_lineRight.gameObject.SetActive (true);
		}


		// Clearing these flags lets the next swipe or button press through and resumes the reveal
		// in FixedUpdate.
		m_nOnDrag = false;
		m_nOnChange = false;
		m_nButtonLeftRightMove = false;
		InitUseButton();
	}
   
	void InitUseButton(){
		//判断是否锁住
		int islock = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(m_CurrSelectMap);
		int mapID = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID (0);
		//判断是否是当前使用地图
		if (mapID == m_CurrSelectMap) {
			m_nPriceObj.SetActive(false);
			m_nUseObj.gameObject.GetComponent<Text>().text = "使用中";
			m_nUseObj.gameObject.GetComponent<Text>().color = new Color (0.48f, 0.23f, 0.094f, 255f/255f);
            _RoleUseBtn.interactable = false;
        } else {
			if(islock == 1) {
				m_nPriceObj.SetActive(false);
				m_nUseObj.gameObject.GetComponent<Text>().text = "使用";
				m_nUseObj.gameObject.GetComponent<Text>().color = new Color (255f/255f, 255f/255f, 255f/255f, 255f/255f);
			} else {
				m_nUseObj.gameObject.GetComponent<Text>().text = "购买";
				m_nUseObj.gameObject.GetComponent<Text>().color = new Color (255f/255f, 255f/255f, 255f/255f, 255f/255f);
                m_nPriceObj.SetActive (true);

				m_nPriceObj.transform.Find("Txt_Price").GetComponent<Text>().text = m_JsonMapsInfo[m_CurrSelectMap]["price"].ToString();

				//判断购买方式 0水晶 1宝石

				int priceType = int.Parse(m_JsonMapsInfo[m_CurrSelectMap]["buytype"].ToString());
				string buyIconImage = "Textures/Common/common_anniu_shuijing";
				if(priceType == 0)
				{
					buyIconImage = "Textures/Common/common_anniu_shuijing";
				}else if(priceType == 1)
				{
					buyIconImage = "Textures/Common/common_anniu_zuanshi";
				}
				else if(priceType == 2)
				{
					buyIconImage = "Textures/Shop/shop_btn_renminbi_icon";
				}
				Sprite sprite = new Sprite();
				sprite = Resources.Load(buyIconImage, sprite.GetType()) as Sprite;
				m_nJewelImageObj.GetComponent<Image>().sprite = sprite;
			}
            _RoleUseBtn.interactable = true;
        }
	}
	void OtherInitData(){
		//判断是否全部解锁
		int islock1 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (1);
		int islock2 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (2);
		int islock3 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked (3);
		// Only maps 1 to 3 are checked; once all three are owned, big gift 4 is unlocked and red
		// version 6 is marked bought.
		if (islock1 == 1 && islock2 == 1 && islock3 == 1) {
			//通过图鉴解锁大礼包
			Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(4, 1);
            Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(6, 1);
        }
	}
    //地图左边切换
	public void Left(){
		// Ignored while a move is pending; the flag is cleared only when the redraw after the
		// tween runs.
		if (!m_nButtonLeftRightMove) {
			m_nButtonLeftRightMove = true;
			foreach (GameObject obj in m_nMapList) { 
				int num = int.Parse (obj.name);
				if (num == 0) {
					// Every slot shifts left; slot 1 rises and shrinks to 0.75 while slot 2 drops
					// into the centre and grows to full size.
					iTween.MoveBy (obj, iTween.Hash ("x", -16, "y",-2.8f, "time", 0.3, "easeType", "linear"
						, "loopType", "none", "delay", 0.0
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1f), "time", 0.25));
				}
				if (num == 1) {
					iTween.MoveBy (obj, iTween.Hash ("x", -16, "y",2.8f, "time", 0.3, "easeType", "linear"
						, "loopType", "none", "delay", 0.0
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1f), "time", 0.25));
				}
				if (num == 2) {
					// Only slot 2's tween has an oncomplete callback, so the redraw happens once
					// for each move.
					iTween.MoveBy (obj, iTween.Hash ("x", -16, "y",-2.8f, "time", 0.3, "easeType", "linear"
						, "oncomplete", "onMoveComplete",  "oncompletetarget", gameObject
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "time", 0.25));
				}
			}


			// Restarts the reveal animation to its OnEnable state for the incoming map.
			_lineLeftTime = 0f;
			_frameLeftTime = 0f;
			_lineLeft.fillAmount = _lineLeftTime;
			_frameLeft.localScale = new Vector3 (_frameLeftTime, _frameLeft.localScale.y, _frameLeft.localScale.z);
			_lineRightTime = _timeDis;
			_frameRightTime = 0f;
			_lineRight.fillAmount = 0f;
			_frameRight.localScale = new Vector3 (0f, _frameRight.localScale.y, _frameRight.localScale.z);
			_textLeft.color = new Color (0.513f, 0.925f, 0.923f, 0f);
			_textRight.color = new Color (0.513f, 0.925f, 0.923f, 0f);

			// Moving left brings in the next map, with wraparound: with 5 maps, index 4 becomes 0.
			m_CurrSelectMap = (m_CurrSelectMap + 1) % m_nMaxMapCount;
		}
	}
	void onMoveComplete(){
		// iTween calls this by its name on the target set in the Left/Right tweens; the redraw
		// returns the clones to their fixed slots, so their names again mean previous, current and
		// next.
		SetDepthAndPosition (m_CurrSelectMap);
	}
	//地图右边切换
	public void Right(){
		if (!m_nButtonLeftRightMove) {
			m_nButtonLeftRightMove = true;
			foreach (GameObject obj in m_nMapList) { 
				int num = int.Parse (obj.name);

				if (num == 0) {
					iTween.MoveBy (obj, iTween.Hash ("x", 16, "y",-2.8f, "time", 0.3, "easeType", "linear"
						, "loopType", "none", "delay", 0.0
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "time", 0.25));
				}
				if (num == 1) {
					// This mirrors Left: slot 0 drops into the centre and grows to full size, and
					// slot 1 rises and shrinks.
					iTween.MoveBy (obj, iTween.Hash ("x", 16, "y", 2.8f, "time", 0.3, "easeType", "linear"
						, "loopType", "none", "delay", 0.0
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1f), "time", 0.25));
				}
				if (num == 2) {
					iTween.MoveBy (obj, iTween.Hash ("x", 16, "y",-2.8f, "time", 0.3, "easeType", "linear"
						, "oncomplete", "onMoveComplete",  "oncompletetarget", gameObject
					));
					iTween.ScaleTo (obj, iTween.Hash ("scale", new Vector3 (0.75f, 0.75f, 1f), "time", 0.25));
				}
            }

			_lineLeftTime = 0f;
			_frameLeftTime = 0f;
			_lineLeft.fillAmount = _lineLeftTime;
			_frameLeft.localScale = new Vector3 (_frameLeftTime, _frameLeft.localScale.y, _frameLeft.localScale.z);
			_lineRightTime = _timeDis;
			_frameRightTime = 0f;
			_lineRight.fillAmount = 0f;
			_frameRight.localScale = new Vector3 (0f, _frameRight.localScale.y, _frameRight.localScale.z);
			_textLeft.color = new Color (0.513f, 0.925f, 0.923f, 0f);
			_textRight.color = new Color (0.513f, 0.925f, 0.923f, 0f);
			// Moving right brings in the previous map; index 0 wraps to the last map.
			m_CurrSelectMap = m_CurrSelectMap - 1;
			if (m_CurrSelectMap == -1) {
				m_CurrSelectMap = m_nMaxMapCount - 1;
			}
		}
	}
	private void FixedUpdate(){
		// The reveal advances only when no carousel move is pending.
		if (!m_nButtonLeftRightMove) {
			// The line fill grows by lineSpeed per second; at 7 it fills in about 0.14 s, and only
			// then does the frame start to widen.
			_lineLeftTime += Time.deltaTime*lineSpeed;
			if (_lineLeftTime >= 1f) {
				_lineLeftTime = 1f;
				_frameLeftTime += Time.deltaTime * lineSpeed;
				if (_frameLeftTime > 1f) {
					_frameLeftTime = 1f;
				}
				if (_frameLeftTime > 0.5f) {
					// The text fades in over the second half of the frame's growth: frame 0.75
					// gives alpha (0.75 - 0.5) * 2 = 0.5.
					_textRight.color = new Color (0.513f, 0.925f, 0.923f, (_frameLeftTime - 0.5f)*2);
				}
			} 
			_lineLeft.fillAmount = _lineLeftTime;
			_frameLeft.localScale = new Vector3 (_frameLeftTime, _frameLeft.localScale.y, _frameLeft.localScale.z);

			_lineRightTime += Time.deltaTime*lineSpeed;
			if (_lineRightTime >= 1f) {
				_lineRightTime = 1f;
				_frameRightTime += Time.deltaTime * lineSpeed;
				if (_frameRightTime > 1f) {
					_frameRightTime = 1f;
				}
				if (_frameRightTime > 0.5f) {
					_textLeft.color = new Color (0.513f, 0.925f, 0.923f, (_frameRightTime -0.5f)*2);
				}
			}
			// The right timer starts negative, so fillAmount is written only once it reaches 0.
			if (_lineRightTime >=0) {
				_lineRight.fillAmount = _lineRightTime;
			}
			_frameRight.localScale = new Vector3 (_frameRightTime, _frameRight.localScale.y, _frameRight.localScale.z);



		}
	}
	//离开界面后恢复初始数据
	public void ResetData(){
		// Returns the browsed index to the in-use map and redraws; the redraw's InitUseButton sets
		// the button's final interactable state.
		m_CurrSelectedMap = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapID (0);

		m_CurrSelectMap = m_CurrSelectedMap;
        _RoleUseBtn.interactable = false;
        onMoveComplete ();
	}

	/// <summary>
	/// Gets the 类型.
	/// </summary>
	/// <returns>The 类型.</returns>
	public override EnumUIType GetUIType()
	{
		return EnumUIType.UIMap;
	}

    //使用按钮
	public void ClickButton(){
		
		SingletonMono<SoundMgr> .Instance .SoundPlay ("ui_click", false, 1f);

        // Owned maps (1) are only made current; any other value takes the purchase path.
        int islock = Singleton<EntityMgr> .Instance .getPlayer().GetGameMapLocked(m_CurrSelectMap);

		if (islock == 1) {
			//判断是否是使用按钮
			Singleton<EntityMgr> .Instance .getPlayer().SetGameMapID(m_CurrSelectMap);
			//切换按钮状态
			InitUseButton();
			m_nIsChooseMap = true;
            _gameModel.IsChangeMap = true;
		} else {
			string mapIndex = m_JsonMapsInfo[m_CurrSelectMap]["price"].ToString();
			int price = int.Parse (mapIndex);
			// Buy type 0 spends gold, 1 spends jewels and 2 unlocks without checking a balance
			// here; any other value does nothing.
			int priceType = int.Parse (m_JsonMapsInfo [m_CurrSelectMap] ["buytype"].ToString ());
			if (priceType == 0) {
			
				int goldCount = Singleton<EntityMgr> .Instance .getPlayer().m_nGameGoldCount;
				if(goldCount >= price)
				{
					// The negative price is passed in, and the map is marked owned before the
					// redraw so that it draws with its unlocked art.
					Singleton<EntityMgr> .Instance .getPlayer().SetGameGoldCount (-price);
					Singleton<EntityMgr> .Instance .getPlayer().SetGameMapLocked (m_CurrSelectMap, 1);
					SetDepthAndPosition (m_CurrSelectMap);
					// The map id is set after the redraw, so InitUseButton is called again to show
					// the in-use state; OtherInitData then counts the new unlock.
					Singleton<EntityMgr> .Instance .getPlayer().SetGameMapID(m_CurrSelectMap);
					InitUseButton();
					OtherInitData ();
					m_nIsChooseMap = true;
                    _gameModel.IsChangeMap = true;
					Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBuySuc);
					SingletonMono<SoundMgr> .Instance .SoundPlay ("effect_buyGems", false, 1f);
				}
				else
				{
					// When gold is short, a window opens with this UI's type and code 2.
					Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType (), 2, 0);
				}

			} else if (priceType == 1) {

				int jewelCount = Singleton<EntityMgr> .Instance .getPlayer().m_nGameJewelCount;
				if(jewelCount >= price)
				{
					Singleton<EntityMgr> .Instance .getPlayer().SetGameJewelCount (-price);
					Singleton<EntityMgr> .Instance .getPlayer().SetGameMapLocked (m_CurrSelectMap, 1);
					SetDepthAndPosition (m_CurrSelectMap);
					Singleton<EntityMgr> .Instance .getPlayer().SetGameMapID(m_CurrSelectMap);
					InitUseButton();
					OtherInitData ();
					m_nIsChooseMap = true;
                    _gameModel.IsChangeMap = true;
					Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBuySuc);
					SingletonMono<SoundMgr> .Instance .SoundPlay ("effect_buyGems", false, 1f);

				}
				else
				{
					// When jewels are short, the same window opens with code 3.
					Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType (), 3, 0);
				}

			} else if (priceType == 2) {

				Singleton<EntityMgr> .Instance .getPlayer().SetGameMapLocked (m_CurrSelectMap, 1);
				SetDepthAndPosition (m_CurrSelectMap);
				Singleton<EntityMgr> .Instance .getPlayer().SetGameMapID(m_CurrSelectMap);
				InitUseButton();
				OtherInitData ();
				m_nIsChooseMap = true;
                _gameModel.IsChangeMap = true;
				Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBuySuc);
				SingletonMono<SoundMgr> .Instance .SoundPlay ("effect_buyGems", false, 1f);
			}
		}
	}

	#region 滑动拖拽监听器
	public void OnBeginDrag (PointerEventData eventData)
	{
		// A single drag starts at most one move; the start position is recorded only when no drag
		// is in progress.
		if (!m_nIsCanDrag) {
			return;
		}
		if (!m_nOnDrag&&!m_nOnChange) {
			m_nOnDrag = true;
			m_nOnChange = true;
			m_nStartPos = eventData.position;

		}
	}
	// 拖拽中
	public void OnDrag (PointerEventData eventData)
	{
		if (!m_nIsCanDrag) {
			return;
		}
		if (!m_nOnChange) {
			return;
		}
		// A horizontal offset beyond 20 px triggers one move: dragging right calls Right (previous
		// map) and dragging left calls Left (next map). Clearing m_nOnChange then ignores the rest
		// of the drag.
		float changeXPos = eventData.position.x - m_nStartPos.x;
		if (changeXPos > 20f) {
			Right ();
			m_nOnChange = false;
			SingletonMono<SoundMgr> .Instance .SoundPlay ("ui_click", false, 1f);
		} else if (changeXPos < -20f) {
			Left ();
			m_nOnChange = false;
			SingletonMono<SoundMgr> .Instance .SoundPlay ("ui_click", false, 1f);
		}
	}
	// 结束拖拽
	public void OnEndDrag (PointerEventData eventData)
	{
		if (!m_nIsCanDrag) {
			return;
		}
		// Clearing both flags lets the next drag start a new move.
		m_nOnDrag = false;
		m_nOnChange = false;
	}
	#endregion

	/// <summary>
	/// 你选择“是”后所执行的回调函数
	/// </summary>
	private void onYesCallBack()
	{
		Debug.Log("onYesCallBack");
	}
	
	/// <summary>
	/// 你选择“否”后所执行的回调函数
	/// </summary>
	private void onCancelCallBack()
	{
		Debug.Log("onCancelCallBack");
	}
	
	
	/// <summary>
	/// 获取UI传递过来的参数
	/// </summary>
	/// <returns>The ui params.</returns>
	private List<string> GetCallFunUI()
	{
		// This is the UIManager's shared parameter list; OnLoadData reads its first entry and then
		// clears it.
		return Singleton<UIManager>.Instance.GetParamsList();
	}	
}
