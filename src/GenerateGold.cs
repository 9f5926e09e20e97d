/*
 * A gold coin spawned during play: Start launches it with a physics push that follows the player's
 * horizontal speed, and FixedUpdate switches its mass and gravity according to the shared
 * GameModel's attack state. Touching the player's 'playerAni' collider plays a one-shot Spine
 * effect, freezes the body and, after a short delay, credits gold through LevelController. The
 * effect's completion destroys the coin, and so does drifting far enough off the left of the
 * screen.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using ObreFen;

public class GenerateGold : MonoBehaviour {

    public SkeletonAnimation _skDie;
    public GameObject _image;

    private PlayerController _playerCtr;
    private GameModel _gameModel;

    private float _time;
    private bool _isFly;

    /// <summary>
    /// Replaced in Start by the body's own mass, which then serves as the base for every later mass
    /// change.
    /// </summary>
    private float _rigbodyMass = 5f;

	// Use this for initialization
	void Start () {
        _gameModel = Singleton<GameModel>.Instance;
        _rigbodyMass = this.GetComponent<Rigidbody2D>().mass;
        _image.SetActive(true);
        _skDie.gameObject.SetActive(false);
        _skDie.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        _playerCtr = GameObject.Find("Player").GetComponent<PlayerController>();
        float rx = _playerCtr.GetComponent<Rigidbody2D>().velocity.x;
        // The horizontal push is the roll (300 to 899) times the player's x-velocity times 0.7. At
        // rx 10 and a roll of 500 that is 3500 to the right; a standing player gives only the
        // upward push of 3000 to 4999.
        this.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(300, 900) * rx * 0.7f + Vector2.up * Random.Range(3000, 5000));
        _skDie.state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skDie_state_Complete);
	}

    void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }
	
	void FixedUpdate () {
        if (_gameModel.IsAttackState)
        {
            // This mass lasts only until the launch step below, because afterwards the launch or
            // in-flight branch overwrites it every step.
            this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * Time.timeScale * 0.01f;
            if (_isFly)
            {
                this.GetComponent<Rigidbody2D>().gravityScale = 50f;
                this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * 0.01f;
            }
            _time += Time.deltaTime;
            // Happens once per coin, because _isFly is never cleared, so re-entering attack state
            // does not repeat the drop. With a 0.02 s fixed step, the sum first exceeds 0.02 on
            // the second step.
            if (_time > 0.02f && !_isFly)
            {
                _isFly = true;
                this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * 0.1f;
                this.GetComponent<Rigidbody2D>().gravityScale = 50f;
                this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                this.GetComponent<Rigidbody2D>().AddForce(Vector2.down * Random.Range(3000, 5000));
            }
        }
        else
        {
            this.GetComponent<Rigidbody2D>().mass = _rigbodyMass;
            this.GetComponent<Rigidbody2D>().gravityScale = 4f;
        }

        Vector3 pos = this.transform.position;
        // The left margin scales with screen width against 1136: on a 2272-pixel-wide screen, the
        // coin is destroyed once it is more than 400 pixels left of the screen.
        if (Camera.main.WorldToScreenPoint(pos).x < -200.0f * (Screen.width / 1136.0f))
        {
            Destroy(this.gameObject);
        }
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag != "playerAni")
        {
            return;
        }

        if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_wenluan) // 处于 无敌 状态
        {
            return;
        }
  
        SoundMgr.Instance.SoundPlay("role_getGem", false);

        _image.SetActive(false);

        _skDie.gameObject.SetActive(true);
        _skDie.state.TimeScale = 2;
        _skDie.state.SetAnimation(0, "effect-chijinbi", false);
        this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // Freezing both axes holds the coin in place while the effect plays; the second line ORs
        // in Y so that X stays frozen.
        this.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
        this.GetComponent<Rigidbody2D>().constraints |= RigidbodyConstraints2D.FreezePositionY;
        StartCoroutine(goldUpdate());
    }

    /// <summary>
    /// 获取金币
    /// </summary>
    IEnumerator goldUpdate()
    {
        yield return new WaitForSeconds(0.05f);

        int goldNum = 0;
        if (LevelController.Instance._playerCtr.getIsMecha())
        {
            LevelController.Instance.addGold(LevelController.Instance._playerCtr._mechaGoldOdds);
            goldNum = LevelController.Instance._playerCtr._mechaGoldOdds;
        }
        else
        {
            int odds = 1;
            if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_shuangbei) //获得双倍金币
            {
                odds = 2;
            }
            LevelController.Instance.addGold(odds);
            goldNum = odds;
        }
        int type = 1;
        Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, goldNum);
    }
}
