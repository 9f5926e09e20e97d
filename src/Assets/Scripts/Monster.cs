/*
 * Drives an enemy that rises in with an appear animation, is held on a screen-tracked x that
 * drifts left until a short downward raycast finds ground, then runs left at _speedX. FixedUpdate
 * does nothing while the game model is paused or the monster is dying, and destroys it once it
 * passes the left screen edge. Touching a "playerAni" collider, or the model's attack state,
 * freezes its physics, hides the body skeleton and plays the explosion skeleton. Either the
 * explosion finishing or a 0.5 second timer then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using ObreFen;

public class Monster : MonoBehaviour
{
    
    public SkeletonAnimation _skObj;
    public SkeletonAnimation _skDie;
    private MonsterState _state;
    public LayerMask _groundLayer;

    private GameModel _gameModel;
    // Use this for initialization
    void Start()
    {
        // Replaces the serialized default of -1, so the run step moves 2 units per second
        // leftward.
        _speedX = -2;
        _skObj.state.Complete += _skObj_state_Complete;
        _skObj.gameObject.SetActive(true);
        _state = MonsterState.MonsterState_appear;
        // Track 0 plays once; its completion handler switches appear to fly and starts the idle
        // loop.
        _skObj.state.SetAnimation(0, "chuxian", false);

        // Launches upward at 10 while keeping the current horizontal velocity.
        GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 10);

        _skDie.gameObject.SetActive(false);
        _skDie.state.Complete += _skDie_state_Complete;

        gameObject.SetActive(true);

        _gameModel = GameModel.Instance;

        
    }

    private void _skDie_state_Complete(TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }

    private void _skObj_state_Complete(TrackEntry trackEntry)
    {
        // The looping idle sits on track 2, so its repeated completions are ignored here.
        if (trackEntry.TrackIndex == 0)
        {
            if (_state == MonsterState.MonsterState_appear)
            {
                _state = MonsterState.MonsterState_fly;
            }
            _skObj.state.SetAnimation(2, "idle", true);
        }
        
    }

    /// <summary>
    /// Leftward offset that grows by 10 per second of flight, e.g. 5 after half a second.
    /// </summary>
    float _fly_x;
    public float _speedX = -1;
    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (_state == MonsterState.MonsterState_die)
        {
            return;
        }
        // Screen coordinates drive the edge checks and the flight position below.
        Vector3 viewPos = Camera.main.WorldToScreenPoint(transform.position);

        if (viewPos.x < 0)
        {

            _state = MonsterState.MonsterState_die;
            Destroy(gameObject);
            return;
        }

        // The expression reduces to Screen.height, so above the top of the screen the monster is
        // pushed down at 2.
        if (viewPos.y > 640f * (Screen.height / 640f))
        {
            GetComponent<Rigidbody2D>().velocity = new Vector3(0, -2, 0);
        }

        if (_state == MonsterState.MonsterState_fly|| _state == MonsterState.MonsterState_appear)
        {

            // Treats _TulangCtr._initPos x and z as screen x and depth, paired with the monster's
            // own screen y.
            Vector3 sceneVec = Camera.main.ScreenToWorldPoint(new Vector3(LevelController.Instance._TulangCtr._initPos.x, viewPos.y, LevelController.Instance._TulangCtr._initPos.z));

            _fly_x += Time.deltaTime*10;
            // The x is overwritten each step: with _fly_x at 5 the monster sits 7 world units left
            // of that point, and y comes from its current screen height.
            transform.position = new Vector3(sceneVec.x-2 -_fly_x, sceneVec.y, transform.position.z);

            // The ray starts 0.4 above the pivot and is 0.5 long, so it hits ground at most 0.1
            // below the pivot.
            Vector2 groundRayStart = transform.position;
            groundRayStart.y += 0.4f;

            float rayGroundLength = 0.5f;
            Vector2 rayDir = Vector2.down;
            Debug.DrawRay(groundRayStart, rayDir, Color.green);
            if (Physics2D.Raycast(groundRayStart, rayDir,
               rayGroundLength, _groundLayer).collider != null)
            {
                if (_state == MonsterState.MonsterState_die)
                {
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }

                _state = MonsterState.MonsterState_run;
                GetComponent<Rigidbody2D>().simulated = true;
            }
        }
        else if (_state == MonsterState.MonsterState_run)
        {
            // Only the horizontal velocity is set, so gravity still governs y while running.
            GetComponent<Rigidbody2D>().velocity = new Vector2(_speedX, GetComponent<Rigidbody2D>().velocity.y);
        }

        
        // Z angles of 30 to 90 or 270 to 300 degrees are rotated back by the current z angle.
        if (transform.localEulerAngles.z > 30 && transform.localEulerAngles.z < 90)
        {
            gameObject.transform.Rotate(new Vector3(transform.rotation.x, transform.rotation.y, -transform.localEulerAngles.z));
        }
        else if (transform.localEulerAngles.z > 270)
        {
            if (transform.localEulerAngles.z < 300)
            {
                gameObject.transform.Rotate(new Vector3(transform.rotation.x, transform.rotation.y, -transform.localEulerAngles.z));
            }
            
        }

        // In attack state the monster is frozen and exploded without affecting the player.
        if (_gameModel.IsAttackState)
        {
            GetComponent<Rigidbody2D>().simulated = false;
            gameObject.GetComponent<Collider2D>().enabled = false;
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            gameObject.GetComponent<Collider2D>().enabled = false;

            MonsterUpdate();
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag != "playerAni")
        {
            return;
        }
        // Setting die makes FixedUpdate return early from now on.
        _state = MonsterState.MonsterState_die;
        GetComponent<Rigidbody2D>().simulated = false;
        gameObject.GetComponent<Collider2D>().enabled = false;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        StartCoroutine(onTrigger());

    }

    IEnumerator onDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    IEnumerator onTrigger()
    {
        // The player falls unless in mecha form, using the speed or dash prop, rotating, or
        // defending.
        if (!LevelController.Instance._playerCtr.getIsMecha())
        {
            if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_jiasu
             || LevelController.Instance.getPropSkill() == PropSkill.PropSkill_Dash
             || LevelController.Instance._playerCtr._isRotateState
             || _gameModel.IsDefense
             )
            {
            }
            else
            {
                gameObject.GetComponent<Collider2D>().enabled = false;
                LevelController.Instance.onPlayerState(PlayerState.PlayerState_Fall);
            }
        }
        yield return new WaitForSeconds(0.05f);

        MonsterUpdate();

    }

    void MonsterUpdate()
    {
        _skDie.gameObject.SetActive(true);
        _skDie.state.SetAnimation(0, "effect_boom", false);

        if (_gameModel.IsAttackState)
        {
            // TimeScale 100 lets the explosion finish almost at once during an attack.
            _skDie.state.TimeScale = 100;
        }
        else
        {
            _skDie.state.TimeScale = 1;
        }

        _skObj.gameObject.SetActive(false);

        StartCoroutine(onDestroy());
    }
}
