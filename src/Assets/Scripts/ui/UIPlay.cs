/*
 * Runs the in-game HUD: it shows gold, score, distance, bullet, DaoDan and HuoLiYuanZhu counts,
 * prop and rotate timers, a task banner and a column of tip messages, and it forwards button
 * presses to LevelController, EntityMgr's player and GameModel. Awake caches child objects and
 * wires the buttons. OnEnable refreshes every readout only while LevelController._bRefurbishUI is
 * set, then clears that flag. FixedUpdate swaps the common and combat panels on
 * GameModel.IsAttackState, counts down the score-change label and moves the task banner through a
 * timed show/hide cycle that setTaskInfo, CompleteTaskInfo and InitTaskTipPos restart.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Spine.Unity;
using ObreFen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPlay : UIBase
{
    public Button _missileBtn;
    public Text _missileNum;
    public Button _springBtn;
    public Button _caissonBtn;

    public Text _springNum;
    public Text _attackNum;
    public Button _callBtn;
    public Image _callImg;
    public Text _callText;
    public Text _goldNum;
    public Text _scoreNum;
    public Text _bulletNum;
    public Image _TipsImg;
    public GameObject _TaskObj;
    public Text _reduceScore;
    public Text _DisText;
    public GameObject m_nPropTimeObj;
    /// <summary>
    /// Label and icon inside m_nPropTimeObj, found by child name in Awake.
    /// </summary>
    Text m_nPropTime;
    Image m_nPropImage;
    public GameObject m_nRotateTimeObj;
    public Text m_nRotateTime;
    /// <summary>
    /// Base position for both the prop and the rotate timer; every slot offset below (-210, or
    /// -190/-60) is measured from it.
    /// </summary>
    Vector3 m_nPropTimeInitPos;

    public SkeletonAnimation _skzhimangObj;
    Vector3 _zhimangInitPos;

    public Image _teskIcon;
    public Text _teskText;

    public Image _comBatTime;

    public GameObject _TipsObj;
    public GameObject _tipsTemp;
    /// <summary>
    /// Live tip objects, kept in the order OnGUI stacks them; showTips keeps at most one per
    /// TipsType in it.
    /// </summary>
    List<GameObject> _listTip;

    GameModel _gameModel;
    TipImgState _tipImgState;

    GameObject _commonPanel;
    GameObject _combatPanel;
    Image _bulletProgress;
    SkeletonGraphic _skBullet01Obj;
    SkeletonGraphic _skBullet02Obj;

    PlayerController _playerController;
    /// <summary>
    /// Task candidates from setTaskInfo as pairs {progress ratio, row index into
    /// m_JsonAchievementTesk}; the index is stored as a float and cast back when read.
    /// </summary>
    List<float[]> _array = new List<float[]>();
    JsonData m_JsonAchievementTesk;

    int _achievementTeskCount;
    Vector3 _taskInitPos;
    /// <summary>
    /// Set by CompleteTaskInfo so that, once the banner has returned, FixedUpdate shows the next
    /// task.
    /// </summary>
    bool _isTipNext;
    /// <summary>
    /// While true the banner runs its visible cycle; _DeleShowTime and _DeleHideTime time its
    /// phases.
    /// </summary>
    bool _isShow;
    float _DeleShowTime;
    float _DeleHideTime;

    /// <summary>
    /// Remaining display time of _reduceScore; setReduceScore sets it to 3 and FixedUpdate drains
    /// it.
    /// </summary>
    float _reduceScoreTime;
    public UIPlay()
    {
        
    }
    /// <summary>
    /// Start runs after Awake and the first OnEnable, so _playerController and _gameModel are unset
    /// during those calls; IsDefense is cleared here so the shield begins off.
    /// </summary>
    void Start(){

        _playerController = GlobalConsts.GetController();
        _gameModel = Singleton<GameModel>.Instance;
        _gameModel.IsDefense = false;
    }

    protected override void OnLoadData()
    {
        // The flag is consumed here, so the UIRedVersion panel opens once per press, after a 0.1 s
        // delay.
        if(_gameModel.IsOnClickBlessing)
        {
            _gameModel.IsOnClickBlessing = false;
            this.StartCoroutine(ShowUIRedVersion());
        }
    }

    IEnumerator ShowUIRedVersion()
    {        
        yield return new WaitForSeconds(0.1f);
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRedVersion,3);
    }

    /// <summary>
    /// Renders the canvas through the main camera at planeDistance dis; OnEnable passes 100 when
    /// GetIsHelp(0) returns 0.
    /// </summary>
    public void InitCamera(int dis)
    {
        GameObject mainCameraObject = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = mainCameraObject.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = dis;
    }

    void Awake()
    {
        _missileBtn.onClick.AddListener(onMissileBtn);
        _springBtn.onClick.AddListener(onSpringBtn);
        _callBtn.onClick.AddListener(onCallBtn);

        // These child paths must exist under the prefab, or Find returns null and the GetComponent
        // call that follows throws.
        m_nPropTime = m_nPropTimeObj.transform.Find("Time").GetComponent<Text>();
        m_nPropImage = m_nPropTimeObj.transform.Find("Image").GetComponent<Image>();
        m_nPropTimeInitPos = m_nPropTimeObj.transform.localPosition;
        _commonPanel = transform.Find("common").gameObject;
        _combatPanel = transform.Find("combat").gameObject;

        // The common panel starts visible; FixedUpdate switches the two panels from IsAttackState
        // after this.
        _commonPanel.SetActive(true);
        _combatPanel.SetActive(false);
        _reduceScore.gameObject.SetActive(false);

        _reduceScoreTime = 0;

        _bulletProgress = _combatPanel.transform.Find("BulletsBg/ProgressBg/Progress").gameObject.GetComponent<Image>();
        _skBullet01Obj = _combatPanel.transform.Find("BulletsBg/GameObject/spine01").gameObject.GetComponent<SkeletonGraphic>();
        _skBullet02Obj = _combatPanel.transform.Find("BulletsBg/GameObject/spine02").gameObject.GetComponent<SkeletonGraphic>();
        _skBullet01Obj.gameObject.SetActive(false);
        _skBullet02Obj.gameObject.SetActive(false);

        // Remembered so that showPropTime and hidePropTime can offset the animation and then
        // restore it.
        _zhimangInitPos = _skzhimangObj.gameObject.transform.localPosition;
        _skzhimangObj.gameObject.SetActive(false);

        m_JsonAchievementTesk = Singleton<JsonConfigManager>.Instance.tabAchievementTesk();
        // The row count is cached once here; setTaskInfo loops over this many rows.
        _achievementTeskCount = m_JsonAchievementTesk.Count;
        
        // The caisson button needs an EventTrigger component. Holding it sets GameModel.IsDefense
        // true and releasing it sets it false, through the two entries added here.
        EventTrigger _eventTrigger = _caissonBtn.gameObject.GetComponent<EventTrigger>();

        EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
        pointerDownEntry.eventID = EventTriggerType.PointerDown;
        pointerDownEntry.callback = new EventTrigger.TriggerEvent();
        pointerDownEntry.callback.AddListener(OnPointerDown);
        _eventTrigger.triggers.Add(pointerDownEntry);

        EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
        pointerUpEntry.eventID = EventTriggerType.PointerUp;
        pointerUpEntry.callback = new EventTrigger.TriggerEvent();
        pointerUpEntry.callback.AddListener(PointerUp);
        _eventTrigger.triggers.Add(pointerUpEntry);
    }
    /// <summary>
    /// Runs on press; onCaissonBtnDown does the same work for callers that use it.
    /// </summary>
    private void OnPointerDown(BaseEventData pointData){
        Debug.Log("防御已装载");
        _gameModel.IsDefense = true;
        SoundMgr.Instance.SoundPlay("hudun_on", false);
    }
    private void PointerUp(BaseEventData pointData){
        Debug.Log("防御已取消");
        _gameModel.IsDefense = false;
    }


    void OnEnable(){
        // Refresh runs only when LevelController requests it. The flag is cleared at the end, so
        // later re-enables leave the HUD as it was.
        if(SingletonMono<LevelController>.Instance._bRefurbishUI){
            int isHelp = Singleton<EntityMgr>.Instance.getPlayer().GetIsHelp(0);
            if(isHelp == 0){
                InitCamera(100);
            }

            updateGlod(0);
            updateScore(0);
            hidePropTime();
            // num 0 empties the call fill and stops its animation; timer -1 hides the countdown
            // text and shows the button.
            updateCall(0,-1);
            updateDis(0);
            missileCountUI();
            _springBtn.gameObject.SetActive(true);
            int dashCount = Singleton<EntityMgr>.Instance.getPlayer().GetPropDashCount(0);
            _springNum.text = "x " + dashCount;

            // Captured before InitTaskTipPos, which snaps the banner back to this position and
            // restarts its show cycle.
            _taskInitPos = _TaskObj.transform.localPosition;
            _isTipNext = false;

            InitTaskTipPos();
            setTaskInfo();

            SingletonMono<LevelController>.Instance._bRefurbishUI = false;

            if(_listTip == null)
            {
                _listTip = new List<GameObject>();
            }

            _listTip.Clear();
            _tipImgState = TipImgState.TipImgState_none;
        }
    }

	void OnGUI () {
        // Stacks the tips downward 65 units apart in list order; for example the third tip (i = 2)
        // sits at y = -130.
        for(int i = 0;i < _listTip.Count;i++)
        {
            _listTip[i].transform.localPosition = new Vector3(_listTip[i].transform.localPosition.x,i*-65,_listTip[i].transform.localPosition.z);
        }

        if(SingletonMono<LevelController>.Instance.getPropSkill() == PropSkill.PropSkill_None)
            return;

        // The int cast truncates, so 4.9 s of prop time left shows as "4s".
        int levTime = (int)GlobalConsts.GetController()._countPropTime;
        m_nPropTime.text = levTime + "s";
	}
    void FixedUpdate(){

        if(_gameModel.IsAttackState){
            _commonPanel.SetActive(false);
            _combatPanel.SetActive(true);
        }
        else{
            _commonPanel.SetActive(true);
            _combatPanel.SetActive(false);
        }

        // When Time.timeScale equals the player's _time_ScaleTime exactly, the label countdown
        // runs 100 times faster, so the 3 set by setReduceScore drains after 0.03 of accumulated
        // deltaTime instead of 3.
        float FixedDt = 1f;
        if(Time.timeScale == Singleton<EntityMgr>.Instance.getPlayer()._time_ScaleTime)
        {
            FixedDt = 100f;
        }

        _reduceScoreTime -= Time.deltaTime * FixedDt;
        if(_reduceScoreTime > 0)
        {
            _reduceScore.gameObject.SetActive(true);
        }
        else{
            _reduceScore.gameObject.SetActive(false);
        }

        int bulletCount = _playerController._bulletCount;
        int bulletMaxCount = _gameModel.BulletMaxCount;
        bulletUI(bulletCount,bulletMaxCount);

        // Banner cycle: it holds at its start position for 1 s, then eases toward y = -250 for 3
        // s, and then _isShow drops and it eases back to _taskInitPos.
        if(_isShow)
        {
            _DeleShowTime+=Time.deltaTime;
            if(_DeleShowTime>1f)
            {
                // SmoothStep with t = 0.2 gives 0.2²·(3 − 0.4) = 0.104, so each fixed step covers
                // about 10.4% of the remaining distance.
                float newY = Mathf.SmoothStep(_TaskObj.transform.localPosition.y, -250, 0.2f);
                _TaskObj.transform.localPosition = new Vector3(_TaskObj.transform.localPosition.x, newY, _TaskObj.transform.localPosition.z);

                _DeleHideTime+=Time.deltaTime;
                if(_DeleHideTime>3f)
                {
                    _isShow = false;
                    _DeleShowTime = 0;
                    _DeleHideTime = 0;
                }
            }
        }
        else
        {
            float newY = Mathf.SmoothStep(_TaskObj.transform.localPosition.y, _taskInitPos.y, 0.2f);
            _TaskObj.transform.localPosition = new Vector3(_TaskObj.transform.localPosition.x, newY, _TaskObj.transform.localPosition.z);

            // _DeleShowTime was reset when the show phase ended, so the next task appears 0.5 s
            // after the completion banner starts returning.
            if(_isTipNext)
            {
                _DeleShowTime+=Time.deltaTime;
                if(_DeleShowTime>0.5f)
                {
                    setTaskInfo();
                    _DeleShowTime = 0;
                    _isTipNext = false;
                }
            }
        }
    }

    /// <summary>
    /// Positive values show in green with a plus sign and negative ones in red. A zero leaves both
    /// the text and the timer untouched.
    /// </summary>
    public void setReduceScore(int reduce){
        if(reduce > 0)
        {
            _reduceScoreTime = 3;
            _reduceScore.text = "+" + reduce + "分";
            _reduceScore.color = new Color(0, 1,0, 1);
        }
        else if(reduce < 0)
        {
            _reduceScoreTime = 3;
            _reduceScore.text = reduce + "分";
            _reduceScore.color = new Color(1, 0, 0, 1);
        }
    }

    public void setReduceComBatTime(float time){
        _comBatTime.fillAmount = time;
    }

    public void onPauseBtn(){
        SoundMgr.Instance.SoundPlay("ui_show", false);
        SingletonMono<GameManager>.Instance.OnPuaseGame();
    }
    /// <summary>
    /// fillAmount is count/max, so 15 of 30 fills half the bar. With max 0 the float division gives
    /// NaN (0/0) or infinity.
    /// </summary>
    public void bulletUI(int _count,int _maxcount){
        _bulletNum.text = _count + " / " + _maxcount;
        _bulletProgress.fillAmount = (float)_count / (float)_maxcount;
    }

    public void missileCountUI(){
        _missileNum.text = "x" + Singleton<EntityMgr>.Instance.getPlayer().GetRoleDaoDanCount(10);
        _attackNum.text = "x" + Singleton<EntityMgr>.Instance.getPlayer().GetRoleHuoLiYuanZhuCount(10);
    }

    /// <summary>
    /// false shows the spine01 animation in place of the numeric count. true brings the count back
    /// and flashes spine02, which the coroutine hides again after 0.004 s.
    /// </summary>
    public void addBulletLogic(bool isAddBulleted,float scale = 1f){
        _bulletProgress.fillAmount = scale;
        if(!isAddBulleted)
        {
            _bulletNum.gameObject.SetActive(false);
            _skBullet01Obj.gameObject.SetActive(true);
            _skBullet02Obj.gameObject.SetActive(false);
        }
        else
        {
            _bulletNum.gameObject.SetActive(true);
            _skBullet01Obj.gameObject.SetActive(false);
            _skBullet02Obj = _combatPanel.transform.Find("BulletsBg/GameObject/spine02").gameObject.GetComponent<SkeletonGraphic>();
            _skBullet02Obj.gameObject.SetActive(true);
            this.StartCoroutine(Hide_skBullet02Obj());
        }
    }
    IEnumerator Hide_skBullet02Obj() {
        yield return new WaitForSeconds(0.004f);
        _skBullet02Obj.gameObject.SetActive(false);
    }

    public void updateGlod(int num){
        if(num> 0){
            _goldNum.GetComponent<Animation>().Play();
        }
        _goldNum.text = num.ToString();
    }

    public void updateScore(int num){
        if(num> 0){
            _scoreNum.GetComponent<Animation>().Play();
        }
         _scoreNum.text = "得分: " + num.ToString();
    }

    public void updateDis(int num){
         _DisText.text = num + "米";
    }

    /// <summary>
    /// num is the call gauge fill from 0 to 1; a full gauge (num ≥ 1) plays the button animation. A
    /// timer of 0 or more replaces the button with an "nS" countdown, and a negative timer shows
    /// the button again.
    /// </summary>
    public void updateCall(float num,int timer){

        if(num >= 1){
            _callBtn.GetComponent<Animation>().Play();
        }
        else{
            _callBtn.gameObject.SetActive(true);
            _callBtn.GetComponent<Animation>().Stop();
            _callBtn.transform.localScale = new Vector3(1,1,1);
        }

        if(timer >= 0){
            _callText.gameObject.SetActive(true);
            _callBtn.gameObject.SetActive(false);
            _callText.text = timer + "S";
        }else{
            _callText.gameObject.SetActive(false);
        
            _callBtn.gameObject.SetActive(true);
        }
        _callImg.fillAmount = num;
    }
    void onMissileBtn(){
        int count = Singleton<EntityMgr>.Instance.getPlayer().GetRoleDaoDanCount(10);
        // Fires only when the game is not stopped and the player holds at least one DaoDan. The
        // labels are refreshed and one unit of achievement progress is recorded after the shot.
        if(!SingletonMono<LevelController>.Instance.m_nStopGame && count > 0)
        {
            SingletonMono<LevelController>.Instance.MissileShoot();
            Singleton<EntityMgr>.Instance.getPlayer().SetRoleDaoDanCount(-1);
            missileCountUI();

			int _type = (int)EnumAchievementSort.Huojianshu;
			Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(_type, 1);

            SoundMgr.Instance.SoundPlay("prop_daodanfashe", false);
        }
    }

    void onSpringBtn(){
        // Blocked while in mecha mode, while the game is stopped, or while a dash is already
        // running.
        if(!SingletonMono<LevelController>.Instance._playerCtr.getIsMecha() &&
        !SingletonMono<LevelController>.Instance.m_nStopGame 
        && SingletonMono<LevelController>.Instance.getPropSkill() != PropSkill.PropSkill_Dash
        ){
            int dashCount = Singleton<EntityMgr>.Instance.getPlayer().GetPropDashCount(0);
            if(dashCount > 0){
                // The label is computed from the local count before SetPropDashCount(-1) is
                // applied. The button stays hidden until onShowSpringBtn re-enables it.
                dashCount--;
                _springNum.text = "x " + dashCount;
                SingletonMono<LevelController>.Instance.onPropLogic(PropSkill.PropSkill_Dash);
                Singleton<EntityMgr>.Instance.getPlayer().SetPropDashCount(-1);
                _springBtn.gameObject.SetActive(false);
                SoundMgr.Instance.SoundPlay("prop_jiasu", false);

                int _type = (int)EnumAchievementSort.Shiyongsuduanshu;
				Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(_type, 1);
            }
        }
    }
    public void onShowSpringBtn(){
        _springBtn.gameObject.SetActive(true);
    }

    public void onHuoLiYuanZhuBtn(){
        int count = Singleton<EntityMgr>.Instance.getPlayer().GetRoleHuoLiYuanZhuCount(10);
        // Ignored while IsHaveSupport is true; this method sets that flag and never clears it.
        if(_gameModel.IsHaveSupport || count <= 0)
             return;

        SingletonMono<LevelController>.Instance.onHuoLiYuanZhu();
        _gameModel.IsHaveSupport = true;
        Singleton<EntityMgr>.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(-1);
        missileCountUI();
        SoundMgr.Instance.SoundPlay("prop_huolizhiyuan", false);
    }

    public void onCaissonBtnDown(){
        Debug.Log("防御已装载");
        _gameModel.IsDefense = true;
        SoundMgr.Instance.SoundPlay("hudun_on", false);
    }

    public void onCaissonBtnUp(){
        Debug.Log("防御已取消");
        _gameModel.IsDefense = false;
    }

    /// <summary>
    /// Clears any previous prop display first, so a None skill leaves everything reset.
    /// </summary>
    public void showPropTime(PropSkill skill){
        hidePropTime();

        if(skill == PropSkill.PropSkill_None)
            return;

        // The zhimang animation is placed 700 units left of its saved position, only if it is not
        // already showing.
        if(skill == PropSkill.PropSkill_zhimang && !_skzhimangObj.gameObject.activeSelf)
        {
            _skzhimangObj.gameObject.transform.localPosition = new Vector3(_zhimangInitPos.x-700,_zhimangInitPos.y,_zhimangInitPos.z);
            _skzhimangObj.gameObject.SetActive(true);
        }

        JsonData _binMsg = Singleton<JsonConfigManager>.Instance.playProp();
        // The playProp table is indexed by the PropSkill value, and its "image" field is a
        // Resources path for the timer icon.
        string _image = _binMsg[(int)skill]["image"].ToString();
        var temp = new Sprite();
        temp = Resources.Load(_image, temp.GetType()) as Sprite;
        m_nPropImage.sprite = temp;
        // Whichever timer appears second takes the -190/-60 slot and the first keeps -210;
        // ShowRotatePos applies the mirror rule.
        if(SingletonMono<LevelController>.Instance._playerCtr._isRotateState)
        {
            m_nPropTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-190,m_nPropTimeInitPos.y-60,m_nPropTimeInitPos.z);
        }
        else{
            m_nPropTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-210,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
        }
        showTips(TipsType.TipsType_prop,skill);
    }   
    public void hidePropTime(){

        // When the prop timer leaves, a visible rotate timer moves up into the -210 slot.
        if(SingletonMono<LevelController>.Instance._playerCtr._isRotateState)
        {
           m_nRotateTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-210,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
        }

        m_nPropTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
        if(_skzhimangObj.gameObject.activeSelf)
        {
            _skzhimangObj.gameObject.SetActive(false);
            _skzhimangObj.gameObject.transform.localPosition = new Vector3(_zhimangInitPos.x,_zhimangInitPos.y,_zhimangInitPos.z);
        }
        
    }
    void onCallBtn(){
        SingletonMono<LevelController>.Instance.onCollMecha();
    }

    public void ShowRotateTime(int time){
        m_nRotateTime.text = time + "s";
    }

    public void ShowRotatePos(bool isShow){
        if(isShow)
        {
            
            // With no prop active the rotate timer takes the -210 slot; otherwise the prop timer
            // already holds it, so rotate goes to -190/-60.
            if(SingletonMono<LevelController>.Instance.getPropSkill() == PropSkill.PropSkill_None)
            {
                m_nRotateTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-210,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
            }
            else
            { 
                m_nRotateTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-190,m_nPropTimeInitPos.y-60,m_nPropTimeInitPos.z);
            }
            
        }
        else
        {
            // On hide, an active prop timer is moved into -210 and the rotate timer returns to its
            // base position.
            if(SingletonMono<LevelController>.Instance.getPropSkill() != PropSkill.PropSkill_None)
            m_nPropTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x-210,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
            m_nRotateTimeObj.transform.localPosition = new Vector3(m_nPropTimeInitPos.x,m_nPropTimeInitPos.y,m_nPropTimeInitPos.z);
        }
        
    }

    /// <summary>
    /// Picks the unfinished task closest to its next threshold and shows it on the banner. Nothing
    /// on the banner changes when no row qualifies, but the show cycle still restarts.
    /// </summary>
    public void setTaskInfo()
    {
        InitTaskTipPos();

        _array.Clear();
        for(int i = 0;i < _achievementTeskCount;i++)
        {
			int _type = int.Parse(m_JsonAchievementTesk[i]["type"].ToString());
			int _sortid = int.Parse(m_JsonAchievementTesk[i]["sortid"].ToString());
			string upLevelCountStr = m_JsonAchievementTesk[i]["count"].ToString();
			// "count" holds '|'-separated thresholds, one per achievement level.
			string[] upLevelCount = upLevelCountStr.Split('|');

		 	int _achieverLevel = Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(_type, _sortid);
            int _chengjiuCount = Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(_type, _sortid);
            
            // Levels 0 and 1 both map to threshold index 0, and level n ≥ 1 maps to index n − 1.
            int curLevel = _achieverLevel;
            if (_achieverLevel != 0)
            {
                curLevel--;
            }
            
            int isGetChengjiu = Singleton<EntityMgr>.Instance.getPlayer().GetIsGetChengjiu(_type, _sortid);
			// Only rows whose GetIsGetChengjiu value is 0 or 2, with level below 6, become
			// candidates.
			if(isGetChengjiu == 0 || isGetChengjiu == 2)
            {
                if(_achieverLevel < 6)
                {
                    float upCount = float.Parse(upLevelCount[curLevel]);
                    // Float division: progress 30 against threshold "50" gives 0.6. A threshold of
                    // 0 gives infinity, or NaN when the progress is also 0.
                    float number = _chengjiuCount/upCount;

                    float[] temp = new float[2];
                    temp[0] = number;
                    temp[1] = i;
                    _array.Add(temp);

                }
            }
        }

        // Sorted by ratio, largest first, so the first entry is the task nearest completion.
        QuickSort(_array,0,_array.Count-1,true);

        // Only the first sorted entry is used; the outer break after one pass means the inner loop
        // just finds its row.
        foreach(var v in _array)
        {
            for(int j = 0;j < _achievementTeskCount;j++)
            {
                string _id = m_JsonAchievementTesk[j]["id"].ToString();
                int _index = (int)v[1];
                if(_index == j)
                {
                    int _type = int.Parse(m_JsonAchievementTesk[j]["type"].ToString());
                    int _sortid = int.Parse(m_JsonAchievementTesk[j]["sortid"].ToString());
                    int _achieverLevel = Singleton<EntityMgr>.Instance.getPlayer().GetAchieverLevel(_type, _sortid);
                    int _chengjiuCount = Singleton<EntityMgr>.Instance.getPlayer().GetChengjiuCount(_type, _sortid);

                    int curLevel1 = _achieverLevel;
                    if (_achieverLevel != 0)
                    {
                        curLevel1--;
                    }

                    string _icon = m_JsonAchievementTesk[j]["icon"].ToString();
                    var temp = new Sprite();
                    temp = Resources.Load(_icon, temp.GetType()) as Sprite;
                    _teskIcon.sprite = temp;

                    string _value = m_JsonAchievementTesk[j]["info"].ToString();
                    string _tempStr = m_JsonAchievementTesk[j]["count"].ToString();
                    string[] _st = _tempStr.Split('|');
                    // The "str3" placeholder in the info text becomes progress/threshold, for
                    // example "30/50".
                    _value = _value.Replace("str3",_chengjiuCount +"/" +  _st[curLevel1]);
                    _teskText.text = _value;

                    break;
                }
            }
            break;
        }
    }

    /// <summary>
    /// InitTaskTipPos clears _isTipNext, so the flag must be set after that call for FixedUpdate to
    /// show the next task once this completion banner returns.
    /// </summary>
    public void CompleteTaskInfo(int index)
    {
        InitTaskTipPos();

        _isTipNext = true;

        string _icon = m_JsonAchievementTesk[index]["icon"].ToString();
        var temp = new Sprite();
        temp = Resources.Load(_icon, temp.GetType()) as Sprite;
        _teskIcon.sprite = temp;

        string _value = m_JsonAchievementTesk[index]["name"].ToString();
        _teskText.text = "【" + _value + "】"+ "  任务已完成";
    }

    public void InitTaskTipPos()
    {
        _TaskObj.transform.localPosition = _taskInitPos;
        _isTipNext = false;

        _isShow = true;
        _DeleShowTime = 0;
        _DeleHideTime = 0;

    }

    /// <summary>
    /// In-place quicksort on the ratio column. The first element is the pivot, and elements are
    /// shifted into the hole left by it, with the index column moving alongside. Example
    /// (descending) on [0.2, 0.9, 0.5]: pivot 0.2 ends at position 2 → [0.5, 0.9, 0.2], and the
    /// sub-sort of 0..1 gives [0.9, 0.5, 0.2].
    /// </summary>
    void QuickSort(List<float[]> array, int start, int end,bool bigToSmall)
    {
        if (start >= end)
        {
            return;
        }
        int i = start;
        int j = end;

        float pivotValue = array[start][0];
        float pivotIndex = array[start][1];

        while (i < j)
        {
            if(bigToSmall)
            {
                // Descending: scanning from the right, the first value above the pivot is moved
                // into the hole at i.
                while (i < j && array[j][0] <= pivotValue)
                {
                    j--;
                }
                array[i][0] = array[j][0];
                array[i][1] = array[j][1];

                // Then scanning from the left, the first value below the pivot is moved into the
                // new hole at j.
                while (i < j && array[i][0] >= pivotValue)
                {
                    i++;
                }
            }
            else
            {
                while (i < j && array[j][0] >= pivotValue)
                {
                    j--;
                }
                array[i][0] = array[j][0];
                array[i][1] = array[j][1];

                while (i < j && array[i][0] <= pivotValue)
                {
                    i++;
                }
            }
            array[j][0] = array[i][0];
            array[j][1] = array[i][1];

        }
        // i == j here, and the pivot pair fills the final hole, splitting the range for the two
        // recursive calls.
        array[i][0] = pivotValue;
        array[i][1] = pivotIndex;

        QuickSort(array, start, i - 1,bigToSmall);
        QuickSort(array, i + 1, end,bigToSmall);
    }

    public void showTips(TipsType type,PropSkill skill = PropSkill.PropSkill_None){
        // Keeps one tip per TipsType: the first existing tip of the same type is destroyed before
        // the new one is added.
        for(int i = 0;i < _listTip.Count;i++)
        {
            if(_listTip[i].GetComponent<TipText>()._tipsType == type)
            {
                removeTips(_listTip[i]);
                break;
            }
        }

        GameObject go = GameObject.Instantiate(_tipsTemp);
        go.transform.SetParent(_TipsObj.transform);
        // SetParent keeps the world transform by default, so scale and position are reset to place
        // the tip under _TipsObj; OnGUI then gives it its row.
        go.transform.localScale = new Vector3(1,1,1);
        go.transform.localPosition = new Vector3(0,0,0);

        go.GetComponent<TipText>().setTipText(type,skill);
        _listTip.Add(go);
    }

    public void removeTips(GameObject obj){
        // The object is taken out of the list at once, so the layout loop stops placing it;
        // Destroy takes effect later in the frame.
        _listTip.Remove(obj);
        GameObject.Destroy(obj);
    }

    public void setTipImgState(TipImgState state)
    {
        // Repeated requests for the current state are ignored, so the shake and the sound are not
        // restarted.
        if(_tipImgState == state)
            return;
        
        // None and low hide the warning image and stop the boss shake. Every listed branch stops
        // the "xiuluowang_run" sound.
        if(state == TipImgState.TipImgState_none || state == TipImgState.TipImgState_low){
            _TipsImg.gameObject.SetActive(false);
            CameraFollowTarget.Instance.StopBossShake();
            SoundMgr.Instance.SoundStop("xiuluowang_run");
        }
        else if(state == TipImgState.TipImgState_mid){
            SoundMgr.Instance.SoundStop("xiuluowang_run");
            _TipsImg.gameObject.SetActive(true);
            CameraFollowTarget.Instance.PlayBossShake();
            // Mid shows a still image, so the scale and rotation that the high animation may have
            // left are reset.
            _TipsImg.transform.localScale = new Vector3(1,1,1);
            _TipsImg.transform.localRotation = Quaternion.Euler(0,0,0);
        }
        else if(state == TipImgState.TipImgState_high){
            SoundMgr.Instance.SoundStop("xiuluowang_run");
            _TipsImg.gameObject.SetActive(true);
            _TipsImg.GetComponent<Animation>().Play();
            CameraFollowTarget.Instance.PlayBossShake();
        }
        _tipImgState = state;
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIPlay;
    }
}
