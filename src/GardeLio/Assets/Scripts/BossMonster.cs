/*
 * Drives a chasing boss: a singleton that takes its Spine skeleton from ObjPool in Start and
 * parents it under itself. initData resets the chase state and disables the Rigidbody2D. Start
 * then re-enables physics at once, while onRevive leaves it off for about two seconds of unpaused,
 * unstopped physics time. While chasing, the x velocity is a base of 18 plus a ramp from 0 to 40,
 * and the horizontal distance to the player also sets UIPlay's tip image. On touching the
 * playerAni tag, the boss kills the player through LevelController and freezes both bodies. It
 * then plays the attack animation on track 1, whose "effect" event calls the player's Die and
 * whose completion calls onDieLogic.
 */
using UnityEngine;
using System.Collections;
using ObreFen;
using Spine.Unity;
using Spine;

public class BossMonster : SingletonMono<BossMonster> {

    private float _xSpeed = 18f;

    private float _maxSpeedX;
    public GameObject _bossObj;
    public SkeletonAnimation _skBoss;
    public PlayerController _playerController;
    public int _PlayerAndBossDis;
    private int _moveSpeed;

    private float _countTime;
    private bool _bColl;
    private UIPlay _uiPlay;

    private int _PlayerAndBossMaxDis;
    private int _PlayerAndBossMiDis;
    GameModel _gameModel;

    void Start()
    {
        _bossObj = Singleton<ObjPool>.Instance.OnGetObj("Luowang", "PlayerPrefab/");
        _bossObj.transform.SetParent(transform);
        // Copies the pooled object's world position into its local position, so its offset under
        // this transform equals the world position the pool left it at.
        _bossObj.transform.localPosition = _bossObj.transform.position;
        _skBoss = _bossObj.GetComponent<SkeletonAnimation>();
        _skBoss.state.Complete += _skBoss_state_Complete;
        _skBoss.state.Event += _skBoss_state_Event;

        initData();
        _bColl = true;
        gameObject.GetComponent<Rigidbody2D>().simulated = true;
        _gameModel = Singleton<GameModel>.Instance;

    }

    void initData()
    {
        _moveSpeed = 0;
        _maxSpeedX = _xSpeed;
        _PlayerAndBossDis = 100;
        _PlayerAndBossMiDis = 0;
        _PlayerAndBossMaxDis = _PlayerAndBossDis;
        _countTime = 0;
        _bColl = false;
        gameObject.GetComponent<Rigidbody2D>().simulated = false;
        _skBoss.state.ClearTracks();
        _skBoss.state.SetAnimation(0, "move", true); 
    }

    /// <summary>
    /// Only the attack animation set in OnTriggerEnter2D runs on track 1. Completions of the
    /// looping move animation on track 0 are therefore ignored, and only the end of an attack
    /// triggers the death logic.
    /// </summary>
    private void _skBoss_state_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 1)
        {
            LevelController.Instance.onDieLogic();
        }
    }

    private void _skBoss_state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "effect")
        {
            LevelController.Instance._playerCtr.Die();
        }
    }

    public void onRevive()
    {
        initData();
    }

    void Update()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }


    }

	public void setPlayerAndBossDis(int dis)
    {
        // Lowers the chase threshold by dis, and a negative dis raises it, capped at
        // _PlayerAndBossMaxDis minus _PlayerAndBossMiDis. For example, with a max of 100 and a
        // MiDis of 10, a threshold of 100 given dis -20 becomes 120 and is clamped to 90. No lower
        // bound is applied.
        _PlayerAndBossDis -= dis;
        if (_PlayerAndBossDis >= _PlayerAndBossMaxDis - _PlayerAndBossMiDis)
        {
            _PlayerAndBossDis = _PlayerAndBossMaxDis - _PlayerAndBossMiDis;
        }

    }

    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (LevelController.Instance.m_nStopGame)
        {
            // Freezes the body while the game is stopped. Constraints return to None only when the
            // chase branch runs again.
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            return;
        }

        // The delay counter only grows while _bColl is false. Once it reaches 2 seconds, the next
        // step enables physics and switches to chasing.
        if (!_bColl)
        {
            if (_countTime < 2)
            {
                _countTime += Time.deltaTime;
            }
            else
            {
                gameObject.GetComponent<Rigidbody2D>().simulated = true;
                _bColl = true;
            }
        }
        else
        {
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

            float _distanceX = GetDistanePlayerX();
            // Worked example: with the player 120 away and a threshold of 100, _moveSpeed rises by
            // 1 per step up to 40, giving an x velocity of 18+40=58. Within the threshold it falls
            // by 1 per step back to 0.
            if (_distanceX > _PlayerAndBossDis)
            {
                _moveSpeed++;
                if (_moveSpeed > 40)
                {
                    _moveSpeed = 40;
                }
            }
            else
            {
                if (_moveSpeed > 0)
                {
                    _moveSpeed--;
                }
            }
            // UIPlay is found by name on the first chasing step and then reused.
            if (_uiPlay == null)
            {
                _uiPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
            }
            // More than 60 away shows the low tip, more than 30 and up to 60 shows mid, and 30 or
            // less shows high.
            if (_distanceX > 60)
            {
                _uiPlay.setTipImgState(TipImgState.TipImgState_low);
            }
            else if (_distanceX <= 60 && _distanceX > 30)
            {
                _uiPlay.setTipImgState(TipImgState.TipImgState_mid);
            }
            else
            {
                _uiPlay.setTipImgState(TipImgState.TipImgState_high);
            }
            // Only x is driven here; the current y velocity is kept so gravity and other forces
            // still act vertically.
            gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(_maxSpeedX + _moveSpeed, gameObject.GetComponent<Rigidbody2D>().velocity.y);
        }

        if (_PlayerAndBossMiDis < 75)
        {
            // Runs on every unpaused, unstopped step, even during the start delay. Integer
            // division by 500 means a level distance of 12,400 gives 24. Updates stop once the
            // value reaches 75 or more, which narrows the cap used by setPlayerAndBossDis.
            _PlayerAndBossMiDis = LevelController.Instance._distance / 500;
        }

    }

    private float GetDistanePlayerX()
    {
        // y and z are zeroed on both copies, so the result is the absolute x difference, counted
        // the same whether the boss is behind or ahead.
        Vector3 _pos = transform.position;
        Vector3 _playerPos = _playerController.transform.position;
        _pos.y = _playerPos.y = 0;
        _pos.z = _playerPos.z = 0;
        return Vector3.Distance(_pos, _playerPos);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "playerAni")
        {
            // A player in mecha form is immune to the boss's touch.
            if (_playerController.getIsMecha())
            {
                return;
            }
            LevelController.Instance.onPlayerState(PlayerState.PlayerState_Die);
            // Turning simulation off and clearing tracks stops further triggers and the move loop
            // before the attack plays. The coroutine stops both camera shakes and marks the game
            // stopped before it yields.
            gameObject.GetComponent<Rigidbody2D>().simulated = false;
            _skBoss.state.ClearTracks();
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            _playerController.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            _skBoss.state.SetAnimation(1, "attack", false);
            SoundMgr.Instance.SoundStop("xiuluowang_run");
            SoundMgr.Instance.SoundPlay("xiuluowang_attack", false, 1f);
            StartCoroutine(onTrigger(col));
        }
    }

    IEnumerator onTrigger(Collider2D col)
    {
        CameraFollowTarget.Instance.StopBossShake();
        CameraFollowTarget.Instance.StopShakeSmallLoop();
        LevelController.Instance.isStopGame(true);

        yield return new WaitForSeconds(0.2f);
    }
}
