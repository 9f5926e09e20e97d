/*
 * Drives one Spine-animated enemy that slides in from the right of the screen, attacks the player
 * a set number of times and slides back out, stepping through one row of the tulang JSON config
 * per encounter. FixedUpdate pins the object to a screen point shifted by _countX, then
 * updateState moves through the none, appear, idle, attack, attacking and exit states. Spine
 * events from the attack animation spawn projectiles, and the animation's completion picks between
 * another attack and leaving. Distance passed in through updateDis triggers each appearance. While
 * GameModel.IsAttackState is on, the player aims at it in slow motion against a combat timer;
 * SetHP applies damage, and a kill pays out score and gold and loads the next config row.
 */
using UnityEngine;
using ObreFen;
using LitJson;
using Spine.Unity;
using Spine;

public class TuLang : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened instance.
	/// </summary>
	private static TuLang m_Instance = null;
	public static TuLang Instance{
		get{
			return m_Instance;
		}
	}
	
	void Awake(){
		m_Instance = this;
	}
	
	void OnDestroy(){
		if(m_Instance != null){
			m_Instance = null;
		}
	}

	public SkeletonAnimation _skObj;
	/// <summary>
	/// Current phase of the state machine that updateState advances.
	/// </summary>
	private TuLangState _state;
	/// <summary>
	/// Idle countdown. It is compared with _attacktime1, or with _attacktime2 during attack state,
	/// and starts at _attacktime1 minus 0.5, so the first attack comes half a second sooner.
	/// </summary>
	private float _countTime;
	/// <summary>
	/// Attacks started in the current encounter, compared with _MonsterNum from the config.
	/// </summary>
	private int _countMonsterNum;
	/// <summary>
	/// Distance added up by updateDis while waiting; the enemy appears once it reaches _Dis.
	/// </summary>
	private float _countDis;
	/// <summary>
	/// Index of the current row in _tulangJson. It advances after each kill and after each finished
	/// encounter.
	/// </summary>
	private int _countTulangNum;
	
	/// <summary>
	/// refubishData loads the fields from here through _Dis from the current config row.
	/// </summary>
	private float _attacktime1;
	private float _attacktime2;
	private int _goldcount;
	private int _score;
	private int _MonsterNum;
	private float _Dis;
	private int _TulangNum;
	private bool _isDead=false;
	public bool IsDead{get{return _isDead;}set{_isDead=value;}}
	public Vector3 _initPos;
	/// <summary>
	/// Horizontal screen-pixel offset added to _initPos.x. At 1500 the enemy is off to the right
	/// and at 0 it is at its resting spot; appear, idle and exit move it by 10, 5 and 5 per fixed
	/// step.
	/// </summary>
	public int _countX;
	
	public GameObject _monsterObj;
	public GameObject _shootTarget;
	private PlayerController playerController;
	
	private float _scaleSpeedTime;
	public GameObject _goldObj;
	public GameObject _shootEndObj;
	public GameObject _shootPetObj;
	private Animation _shooterAnimation;
	[HideInInspector]
	public bool _isClicked;
	[HideInInspector]
	public bool _huoLiYuanZhuBack;
	
	private GameModel _gameModel;
	private GameObject _monsterPos;
	private GameObject _hpBar;
	private float _HP;
	/// <summary>
	/// Seconds the enemy waits after stopping in attack state before slow motion and the shoot
	/// start object switch on.
	/// </summary>
	private float _maxScaleTime=0.35f;
	public float _HPMax=100.0f;

	public float _deleltTime=0.4f;//每次发子弹的时间间隔

	public float _overTime = 5;//自动开枪时间
	
	/// <summary>
	/// Config, scene lookups and Spine handlers must be in place before initShooterData and
	/// refubishData run, because both use them.
	/// </summary>
	void Start () {
		_tulangJson = Singleton<JsonConfigManager>.Instance.tulang();
		_roleInfoJson = Singleton<JsonConfigManager>.Instance.roleInfo();

		_dataCount = _tulangJson.Count;
		_gameModel=Singleton<GameModel>.Instance;
		_gameModel.IsAttackState=false;
		_huoLiYuanZhuBack=false;
		_monsterPos=transform.Find("MonsterPos").gameObject;
		_hpBar=transform.Find("HP/hpbar").gameObject;
		_hpBar.transform.parent.gameObject.SetActive(false);
		playerController=GlobalConsts.GetController();

		_shootTarget.SetActive(false);
		_shootEndObj.SetActive(false);
		_shootEndObj.transform.localRotation=Quaternion.Euler(0,0,0);
		_shootPetObj.SetActive(false);
		_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.8f);
		playerController.initBulletCount();
		_shooterAnimation=_shootEndObj.GetComponent<Animation>();
		_shooterAnimation.Play("shooter_shoot");
		_shootEndObj.transform.Find("Sprite").gameObject.SetActive(false);

		_state=TuLangState.MonsterState_none;
		_skObj.gameObject.SetActive(true);
		// Both handlers return early while _isDead is set.
		_skObj.state.Complete += _skObj_state_Complete;
		_skObj.state.Event+=_skObj_state_Event;
		_skObj.state.ClearTracks();
		_skObj.state.SetAnimation( 0, "idle", true );
		_countTulangNum=0;
		_countMonsterNum=0;
		_countX=1500;
		_state=TuLangState.MonsterState_none;

		// The resting point is laid out for 1136x640 and scaled to the real screen; on a 2272x1280
		// screen it becomes (1700, 820).
		_initPos=new Vector3(850 * (Screen.width / 1136f),410 * (Screen.height / 640f),-1);

		initShooterData();

		refubishData();
	}

	/// <summary>
	/// Deactivates the whole object when a Spine track completes.
	/// </summary>
	private void _skDie_state_Complete( TrackEntry trackEntry ) {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts the player's aiming phase. It marks the enemy as clicked, tints the pet red, swaps in
	/// the baxin_2_1 sprite with the rotating shooter animation, shows the HP bar, and refills the
	/// combat timer to _overTime with a full UI bar.
	/// </summary>
	public void ShowShootObj()
	{
		_isClicked=true;
		_shootEndObj.SetActive(true);
		_shootPetObj.SetActive(true);
		_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,0,0,0.8f);
		SpriteRenderer spRenderer=_shootEndObj.GetComponent<SpriteRenderer>();
		Sprite sprite=new Sprite();
		sprite=Resources.Load("Textures/baxin/baxin_2_1",sprite.GetType()) as Sprite;
		spRenderer.sprite=sprite;
		_shooterAnimation.Play("shooter_shootRo");
		_shootEndObj.transform.Find("Sprite").gameObject.SetActive(true);
		_hpBar.transform.parent.gameObject.SetActive(true);
		_countTime=0;
		_gameModel.ComBatTime=_overTime;
		UIPlay uiPlay=GameObject.Find("UIPlay").GetComponent<UIPlay>();
		uiPlay.setReduceComBatTime(1);
		_huoLiYuanZhuBack = false;
	}
	
	void ShootMove()
	{
		
	}

	/// <summary>
	/// Subtracts the damage rather than setting HP. For example, 30 damage at 100 max leaves 70 and
	/// a bar scale of 0.7. On a lethal hit, tulangDead refills _HP through refubishData, so the bar
	/// is then redrawn at the new maximum.
	/// </summary>
	public void SetHP(float _hp)
	{
		_HP-=_hp;
		if(_HP<=0)
		{
			_HP=0;
			tulangDead();
		}
		SetHPBar(_HP);
	}

	/// <summary>
	/// Scales the bar's x by hp/_HPMax, so 25 of 100 gives 0.25. A value of zero or less also hides
	/// the bar's parent.
	/// </summary>
	private void SetHPBar(float hp)
	{
		if(hp<=0)
		{
			_hpBar.transform.parent.gameObject.SetActive(false);
		}
		float _hp_num=hp/_HPMax;
		_hpBar.transform.localScale=new Vector3(_hp_num,_hpBar.transform.localScale.y,_hpBar.transform.localScale.z);
	}
	
	/// <summary>
	/// Handles the aftermath of a kill. It hides the skeleton, spawns a pooled explosion at 4x
	/// scale, sends the enemy into exit from offset 1500, moves to the next config row and resets
	/// the shooter.
	/// </summary>
	private void initData()
	{
		_skObj.GetComponent<MeshRenderer>().enabled=false;
		_skObj.GetComponent<CircleCollider2D>().enabled=false;

		_skObj.state.ClearTracks();
		_skObj.state.SetAnimation( 0, "idle", true );
		_skObj.state.TimeScale=1;

        GameObject obj = Singleton<ObjPool>.Instance.OnGetObj("yunshuDead_boom", "PlayerPrefab/");
        obj.name = "tulangdead_boom";
        obj.transform.localScale = Vector3.one * 4f;
        obj.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);

		_countX=1500;
		_state=TuLangState.MonsterState_exit;
		_countTulangNum++;
		_countMonsterNum=0;
		refubishData();
		initShooterData();

		// If any Yunshuche in the level is clicked, another target is being shot, so global time
		// scale and the shoot start object are left alone.
		bool _isShoot=false;
		foreach(GameObject _yunshuche in SingletonMono<LevelController>.Instance.m_nYunShuCheList){
			if(_yunshuche.GetComponent<Yunshuche>()._isClicked){
				_isShoot=true;
			}
		}
		if(!_isShoot){
			Time.timeScale=1f;
			playerController._shootStartObj.SetActive(false);
			_hpBar.transform.parent.gameObject.SetActive(false);
			GameObject.Find("Player").GetComponent<PlayerController>().setRotateState(true);
		}
	}

	//用于重置数据
	public void initShooterData()
	{
		// Same clicked-Yunshuche check as elsewhere; while one is active, time scale is not
		// touched.
		bool _isShoot=false;
		foreach(GameObject _yunshuche in SingletonMono<LevelController>.Instance.m_nYunShuCheList){
			if(_yunshuche.GetComponent<Yunshuche>()._isClicked){
				_isShoot=true;
			}
		}
		if(!_isShoot){
			// Tears down only an aiming session that is active on this enemy.
			if(_gameModel.IsAttackState&&_isClicked){
				Time.timeScale=1f;
				_skObj.state.TimeScale=1;
				_gameModel.IsAttackState=false;
				playerController._shootStartObj.SetActive(false);
				_hpBar.transform.parent.gameObject.SetActive(false);
				CameraFollowTarget.Instance._isCanShoot=0;
			}
		}
		_scaleSpeedTime=0;
		_isClicked=false;

		_shootEndObj.SetActive(false);
		_shootTarget.SetActive(false);
		_shootPetObj.SetActive(false);
		_shootEndObj.transform.localRotation=Quaternion.Euler(0,0,0);
		_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.8f);
		_shooterAnimation.Play("shooter_shoot");
		_shootEndObj.transform.Find("Sprite").gameObject.SetActive(false);
		_hpBar.transform.parent.gameObject.SetActive(false);
		playerController.initBulletCount();

		// Turns back on what initData hid and clears _isDead, which lets the Spine handlers and
		// updateState run again.
		_skObj.GetComponent<MeshRenderer>().enabled=true;
		_skObj.GetComponent<CircleCollider2D>().enabled=true;
		_isDead=false;
	}

	//规则Ⅲ 
	public void HurtHeroInitData()
	{
		// Called when the combat timer runs out, and does nothing unless attack state is on. It
		// restores normal time, shows the resting baxin_1 shooter and releases the caisson button
		// through UIPlay.
		if(!_gameModel.IsAttackState){
			return;
		}
		Time.timeScale=1f;
		_skObj.state.TimeScale=1;
		playerController._shootStartObj.SetActive(false);
		_hpBar.transform.parent.gameObject.SetActive(false);
		CameraFollowTarget.Instance._isCanShoot=0;

		_scaleSpeedTime=0;
		_gameModel.IsAttackState=false;
		
		_shootTarget.SetActive(true);
		_shootEndObj.transform.localRotation=Quaternion.Euler(0,0,0);
		_shootEndObj.SetActive(true);
		SpriteRenderer spRenderer=_shootEndObj.GetComponent<SpriteRenderer>();
		Sprite sprite=new Sprite();
		sprite=Resources.Load("Textures/baxin/baxin_1",sprite.GetType()) as Sprite;
		spRenderer.sprite=sprite;
		_shootPetObj.SetActive(true);
		_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.8f);
		_shooterAnimation.Play("shooter_shoot");
		_shootEndObj.transform.Find("Sprite").gameObject.SetActive(false);
		
		_skObj.GetComponent<MeshRenderer>().enabled=true;
		_skObj.GetComponent<CircleCollider2D>().enabled=true;

		UIPlay uiPlay=GameObject.Find("UIPlay").GetComponent<UIPlay>();
		uiPlay.onCaissonBtnUp();
		_huoLiYuanZhuBack = true;
	}

	/// <summary>
	/// Does the same reset without the attack-state check. It leaves _scaleSpeedTime and the
	/// skeleton's renderer and collider unchanged.
	/// </summary>
	public void resetShooterData()
	{
		Time.timeScale=1f;
		_skObj.state.TimeScale=1;
		playerController._shootStartObj.SetActive(false);
		_hpBar.transform.parent.gameObject.SetActive(false);
		
		_gameModel.IsAttackState=false;
		
		_shootTarget.SetActive(true);
		_shootEndObj.SetActive(true);

		SpriteRenderer spRenderer=_shootEndObj.GetComponent<SpriteRenderer>();
		Sprite sprite=new Sprite();
		sprite=Resources.Load("Textures/baxin/baxin_1",sprite.GetType()) as Sprite;
		spRenderer.sprite=sprite;
		_shootPetObj.SetActive(true);
		_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.8f);
		_shootEndObj.transform.localRotation=Quaternion.Euler(0,0,0);
		_shooterAnimation.Play("shooter_shoot");
		_shootEndObj.transform.Find("Sprite").gameObject.SetActive(false);
		CameraFollowTarget.Instance._isCanShoot=0;
		UIPlay uiPlay=GameObject.Find("UIPlay").GetComponent<UIPlay>();
		uiPlay.onCaissonBtnUp();
		_huoLiYuanZhuBack = true;
	}

	/// <summary>
	/// Handles the attack animation's Spine event. Outside attack state it spawns a spider at
	/// MonsterPos; during attack state it spawns a bullet aimed at the player.
	/// </summary>
	private void _skObj_state_Event( TrackEntry trackEntry, Spine.Event e ) {
		if(_isDead){
			return;
		}
		if(e.Data.Name == "tulang_xiaodongxi"){
			if(!_gameModel.IsAttackState){
				addBulletSpider();
			}else{
				addTuLangBullet();
			}
		}
	}
	
	private void _skObj_state_Complete( TrackEntry trackEntry ) {
		if(_isDead){
			return;
		}
		// Only track 3 plays the attack animation, so completions on other tracks are ignored.
		if (trackEntry.TrackIndex == 3) {

			_skObj.state.ClearTracks();
			_skObj.state.SetAnimation( 0, "idle", true );
			
			// While the player is a mecha, the state is left as it is here.
			if(!SingletonMono<LevelController>.Instance._playerCtr.getIsMecha())
			{
				// Once _MonsterNum attacks have run, the encounter ends: the row index advances
				// and the enemy exits. Otherwise it goes back to idle for the next countdown.
				if(_countMonsterNum>=_MonsterNum){
					bool _isShoot=false;
					foreach(GameObject _yunshuche in SingletonMono<LevelController>.Instance.m_nYunShuCheList){
						if(_yunshuche.GetComponent<Yunshuche>()._isClicked){
							_isShoot=true;
						}
					}
					if(!_isShoot)
					{
						Time.timeScale=1f;
						playerController._shootStartObj.SetActive(false);
						CameraFollowTarget.Instance._isCanShoot=0;
					}
					
					_countTulangNum++;
					refubishData();
					
					_skObj.state.TimeScale=1;
					_hpBar.transform.parent.gameObject.SetActive(false);
					_state=TuLangState.MonsterState_exit;
				}
				else{
					_state=TuLangState.MonsterState_idle;
				}
			}
		}
	}
	
	/// <summary>
	/// Forces an exit starting from the current _countX and resets the counters, without advancing
	/// the config row.
	/// </summary>
	public void TuLangExit()
	{
		_state=TuLangState.MonsterState_exit;
		_countMonsterNum=0;
		_countTime=_attacktime1-0.5f;
		_countDis=0;
	}
	
	/// <summary>
	/// Counts only while waiting off screen and while the player is not a mecha. With _Dis at 200,
	/// ten calls of 20 trigger the appearance on the next update.
	/// </summary>
	public void updateDis(float dis)
	{
		if(_state==TuLangState.MonsterState_none)
		{
			if(!SingletonMono<LevelController>.Instance._playerCtr.getIsMecha()){
				_countDis+=dis;
			}
		}
	}

	//json解析
	private JsonData _tulangJson; 
	private JsonData _roleInfoJson;
	private int _dataCount;
	/// <summary>
	/// Loads row _countTulangNum into the encounter fields and refills HP. Past the last row it
	/// keeps the previous row's values and only refills HP and resets the counters. Values go
	/// through ToString and Parse, so a malformed entry throws.
	/// </summary>
	private void refubishData(){
		if (_countTulangNum < _dataCount) {
			_countMonsterNum=0;
			_countTime=_attacktime1-0.5f;
			_countDis=0;
			_attacktime1=float.Parse(_tulangJson[_countTulangNum]["attacktime1"].ToString());
			_attacktime2=float.Parse(_tulangJson[_countTulangNum]["attacktime2"].ToString());
			_MonsterNum=int.Parse(_tulangJson[_countTulangNum]["monsterNum"].ToString());
			_goldcount=int.Parse(_tulangJson[_countTulangNum]["goldcount"].ToString());
			_score= int.Parse(_tulangJson[_countTulangNum]["score"].ToString());
			_Dis=float.Parse(_tulangJson[_countTulangNum]["dis"].ToString());
			_HPMax=int.Parse(_tulangJson[_countTulangNum]["hp"].ToString());
			_overTime=float.Parse(_tulangJson[_countTulangNum]["overtime"].ToString());
			_HP=_HPMax;
		}
		else{
			_HP=_HPMax;
			_countMonsterNum=0;
			_countTime=_attacktime1-0.5f;
			_countDis=0;
		}
	}
	
	void FixedUpdate () {
		// Both pause and the level stop flag freeze position and state.
		if (_gameModel.IsPuase) {
			return;	
		}

		if(SingletonMono<LevelController>.Instance.m_nStopGame)
		{
			return;
		}
		
		// Re-anchors the enemy every step so it holds its screen position while the camera moves.
		Vector3 _pos=Camera.main.ScreenToWorldPoint(new Vector3(_initPos.x+_countX,_initPos.y,_initPos.z));
		this.transform.localPosition=new Vector3(_pos.x,_pos.y,_initPos.z);
		
		if(_gameModel.IsAttackState){

			// Clears the input click flag on every step of attack state.
			SingletonMono<InputMgr>.Instance.m_nIsClickDown=false;

			// The combat timer runs only after the slow-motion wait and drops by 100 times delta
			// time. With _overTime at 5 and a 0.02 step it goes 5, 3, 1, -1, ending on the third
			// step.
			if(_isClicked&&(_scaleSpeedTime>_maxScaleTime+0.01f)){
				_gameModel.ComBatTime-=Time.deltaTime*100;
				if(_gameModel.ComBatTime<0){
					HurtHeroInitData();
				}

				UIPlay uiPlay=GameObject.Find("UIPlay").GetComponent<UIPlay>();
				uiPlay.setReduceComBatTime(_gameModel.ComBatTime/_overTime);
			}
		}
		updateState();
	}

	/// <summary>
	/// Returns the distance in the XY plane between this enemy and _shootEndObj, ignoring depth.
	/// </summary>
	private float GetDistane ()
	{
		Vector3 v1 = transform.position;
		Vector3 v2 = _shootEndObj.transform.position;
		v1.z=0;
		v2.z=0;
		return Vector3.Distance (v1, v2);
	}
	
	private void updateState()
	{
		if(SingletonMono<LevelController>.Instance.m_nStopGame)
		{
			return;
		}
		if(_isDead){
			return;
		}
		// Waits off screen until enough distance has built up.
		if(_state==TuLangState.MonsterState_none)
		{
			if(_countDis>=_Dis)
			{
				_huoLiYuanZhuBack = false;

				_state=TuLangState.MonsterState_appear;
				SingletonMono<SoundMgr>.Instance.SoundPlay("xieguiwang_run",true);

				UIPlay _uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
				if(_uiPlay!=null){
					_uiPlay.showTips(TipsType.TipsType_tulang);
				}
			}
		}
		else if(_state==TuLangState.MonsterState_appear)
		{
			// Moving 10 pixels per step from 1500 takes 151 steps to drop below 0.
			_countX-=10;
			if(_countX<0)
			{
				_countX=0;
				// Starts the countdown half a second short of the first attack time.
				_countTime=_attacktime1-0.5f;
				_state=TuLangState.MonsterState_idle;
				SingletonMono<SoundMgr>.Instance.SoundStop("xieguiwang_run");
				_shootEndObj.SetActive(true);
				SpriteRenderer spRenderer=_shootEndObj.GetComponent<SpriteRenderer>();
				Sprite sprite=new Sprite();
				sprite=Resources.Load("Textures/baxin/baxin_1",sprite.GetType()) as Sprite;
				spRenderer.sprite=sprite;
				_shootPetObj.SetActive(true);
				_shootPetObj.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.8f);
				_shootEndObj.transform.localRotation=Quaternion.Euler(0,0,0);
				_shooterAnimation.Play("shooter_shoot");
				_shootEndObj.transform.Find("Sprite").gameObject.SetActive(false);
			}
		}
		else if(_state==TuLangState.MonsterState_idle)
		{
			_shootTarget.SetActive(true);
			_countX-=5;
			int _endNum=0;

			bool _isShoot=false;
			bool _isYunshucheClicked=false;
            foreach (GameObject _yunshuche in SingletonMono<LevelController>.Instance.m_nYunShuCheList)
            {
                if (_yunshuche.GetComponent<Yunshuche>()._isClicked)
                {
                    _isYunshucheClicked = true;
                }
			}
			// The countdown is frozen while any Yunshuche is clicked.
			if(!_isYunshucheClicked){
				float _time = _attacktime1;
				if(_gameModel.IsAttackState){
					_isShoot=true;
					_time = _attacktime2;
				}

				if(_countTime<_time)
				{
					float _t = 1.0f;
					// At the player's slow-motion time scale, the countdown advances 100 times
					// faster per step.
					if(Time.timeScale == Singleton<EntityMgr>.Instance.getPlayer()._time_ScaleTime){
						_t = 100.0f;
					}
					_countTime += Time.deltaTime * _t;
				}
				else
				{
					_state=TuLangState.MonsterState_attack;
				}
			}
			// In attack state the enemy slides to -5 instead of 0. After _maxScaleTime there, it
			// switches to slow motion and runs the skeleton at speed 100.
			if(_isShoot){
				_endNum=-5;
			}
			if(_countX<=_endNum)
			{
				SingletonMono<SoundMgr>.Instance.SoundStop("xieguiwang_run");
				_countX=_endNum;

				if(_isShoot){
					_scaleSpeedTime+=Time.deltaTime;
					if(_scaleSpeedTime>_maxScaleTime){
						// Switches only from normal speed, so a time scale that is already slowed
						// is kept.
						if(Time.timeScale==1){
							Time.timeScale=Singleton<EntityMgr>.Instance.getPlayer()._time_ScaleTime;
						}
						_skObj.state.TimeScale=100;
						playerController._shootStartObj.SetActive(true);
					}
				}
			}
		}
		else if(_state==TuLangState.MonsterState_attack)
		{
			// Once the count is reached, the state stays at attack and no new attack starts.
			if(_countMonsterNum<_MonsterNum)
			{
				
				_countTime=0;
				_state=TuLangState.MonsterState_attacking;
				_skObj.state.ClearTracks();
				_skObj.state.SetAnimation( 3, "attack", false );
				
				SingletonMono<SoundMgr>.Instance.SoundPlay("xieguiwang_attack");
				// Attacks made during attack state do not count toward _MonsterNum.
				if(!_gameModel.IsAttackState)
				{
					_countMonsterNum++;
				}
			}
		}
		else if(_state==TuLangState.MonsterState_exit)
		{
			// Same clicked-Yunshuche check; normal time is restored only when none is active.
			bool _isShoot=false;
			foreach(GameObject _yunshuche in SingletonMono<LevelController>.Instance.m_nYunShuCheList){
				if(_yunshuche.GetComponent<Yunshuche>()._isClicked){
					_isShoot=true;
				}
			}
			if(!_isShoot){
				Time.timeScale=1f;
				playerController._shootStartObj.SetActive(false);
			}

			_skObj.state.TimeScale=1;
			_hpBar.transform.parent.gameObject.SetActive(false);

			_countX+=5;
			_shootTarget.SetActive(false);

			// Exit stops at 1000, not 1500, before going back to waiting; initShooterData then
			// clears the aiming state.
			if(_countX>1000)
			{
				_countX=1000;
				_state=TuLangState.MonsterState_none;

				initShooterData();
			}
		}
	}

	private void addBulletSpider(){
		// Spawns a pooled spider at the MonsterPos child's position.
		GameObject gameObj=Singleton<ObjPool>.Instance.OnGetObj("TuLangSpider", "PlayerPrefab/");
		gameObj.name="tuLangSpider";
		gameObj.transform.position=new Vector3(_monsterPos.transform.position.x,_monsterPos.transform.position.y,_monsterPos.transform.position.z);
	}
	
	private void addTuLangBullet()
	{
		// Spawns a pooled bullet at 0.7 scale, aimed at the player's position at the moment of
		// spawning, moving at speed 500.
		GameObject gameObj=Singleton<ObjPool>.Instance.OnGetObj("TuLangButtle", "PlayerPrefab/");
		gameObj.name="tulangBullet";
		gameObj.transform.localScale=Vector3.one*0.7f;
		gameObj.transform.position=new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z);
		
		Bullet bullet=gameObj.GetComponent<Bullet>();
		bullet.m_State = Bullet.ButtleType.Normal;
		Transform _t = playerController.transform;
		bullet._endPos=_t.position;
		bullet._moveSpeed=500;
	}

	public void addButtle(Vector3 endPos)
	{
		GameObject gameObj=Singleton<ObjPool>.Instance.OnGetObj("herobullet", "PlayerPrefab/");
		// The sprite path comes from the bullet entry of the current hero's row in roleInfo. The
		// bullet spawns one unit right of the shoot start object and flies toward endPos at speed
		// 8000.
		string _buttle = _roleInfoJson[_gameModel.UsedHeroID]["bullet"].ToString();
		SpriteRenderer spRenderer=gameObj.GetComponent<SpriteRenderer>();
		Sprite sprite=new Sprite();
		sprite=Resources.Load(_buttle,sprite.GetType()) as Sprite;
		spRenderer.sprite=sprite;
		gameObj.name="herobullet";
		gameObj.transform.localScale=Vector3.one*0.5f;
		Transform _t = playerController._shootStartObj.transform;
		gameObj.transform.position=new Vector3(_t.position.x+1,_t.position.y,_t.position.z);
		
		Bullet bullet=gameObj.GetComponent<Bullet>();
		bullet.m_State = Bullet.ButtleType.Normal;
		bullet._endPos=endPos;
		bullet._moveSpeed=8000;
	}

	//土狼死亡
	private void tulangDead()
	{
		//成就
		int _idx = 19;
		// Adds 1 to achievement 19's progress, then credits this row's score to
		// LevelController._hitTuLang.
		Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(_idx,1);

		SingletonMono<SoundMgr>.Instance.SoundPlay("monster_dead");//死亡声音
		SingletonMono<LevelController>.Instance._hitTuLang+=_score;
		_huoLiYuanZhuBack=true;

		// _isDead is set before initData, which runs initShooterData and clears it again within
		// this same call.
		_isDead=true;
		CreateGold();
        initData();
        UIPlay uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
        uiPlay.onCaissonBtnUp();
	}

	private void CreateGold()
	{
		// Spawns _goldcount pooled gold pieces at 2x scale, all at this enemy's position; a count
		// of zero or less spawns none.
		for(int i=0;i<_goldcount;i++)
		{
			GameObject PrefGold=Singleton<ObjPool>.Instance.OnGetObj("gold", "MapPrefab/");
			PrefGold.name="gold";
			PrefGold.transform.localScale=Vector3.one*2;
			PrefGold.transform.position=new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z);
		}
	}
}
