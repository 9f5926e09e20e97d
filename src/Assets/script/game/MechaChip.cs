/*
 * A mecha chip pickup in two forms chosen by _type. Type 0 sits on a floor segment and initData
 * resets it for reuse. Type 1 is launched at Start and destroyed once it is past the left edge of
 * the screen. When a "playerAni" collider touches it, outside mecha form and without the wenluan
 * skill, it hides its image, plays a Spine effect, and calls addChip after 0.05 s. When the effect
 * finishes, a type 0 chip is hidden and a type 1 chip is destroyed.
 */
using UnityEngine;
using System.Collections;

public class MechaChip : MonoBehaviour {

    public GameObject _image;
    public Spine.Unity.SkeletonAnimation _skDie;
    
    private PlayerController _playerCtr;
    public int _type;               // 0为地上芯片    1为射出芯片
    private GameModel _gameModel;
    private float _time;
    private bool _isFly;

    private float _rigbodyMass = 5;

	// Use this for initialization
	void Start () {
        _gameModel = ObreFen.Singleton<GameModel>.Instance;
        initData();
        _skDie.state.Complete += _skDie_state_Complete;
        _skDie.gameObject.transform.localScale = new Vector3(2.3f, 2.3f, 1);
        _skDie.gameObject.transform.localPosition = new Vector3(_skDie.gameObject.transform.localPosition.x, _skDie.gameObject.transform.localPosition.y, -10);
        if (_type == 1)
        {
            // Keeps the authored mass so FixedUpdate can scale from it and later restore it.
            _rigbodyMass = GetComponent<Rigidbody2D>().mass;

            _playerCtr = GameObject.Find("Player").GetComponent<PlayerController>();
            float rx = _playerCtr.GetComponent<Rigidbody2D>().velocity.x;
            // Integer Random.Range excludes its maximum. With rx = 10 and a roll of 600, the x
            // force is 600 × 10 × 0.7 = 4200, and the upward force falls in 3000–6999.
            this.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(500, 900) * rx * 0.7f + Vector2.up * Random.Range(3000, 7000));
        }
	}

    public void initData()
    {
        if (_type == 1)
        {   // 只有地上的才会变成顺序播放
            return;
        }

        _image.SetActive(true);
        _skDie.gameObject.SetActive(false);
        this.gameObject.GetComponent<Collider2D>().enabled = true;
    }

    private void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        if (_type == 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }
	
	void FixedUpdate () {
        // Type 0 chips skip both the physics changes and the off-screen removal.
        if (_type == 0)
        {
            return;
        }
        // In attack state, mass shrinks with the time scale; after 0.02 s the chip stops once, is
        // pushed downward, and then falls with heavy gravity at a fixed reduced mass.
        if (_gameModel.IsAttackState)
        {
            this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * Time.timeScale * 0.01f;

            if (_isFly)
            {
                this.GetComponent<Rigidbody2D>().gravityScale = 50;
                this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * 0.01f;
            }
            _time += Time.deltaTime;
            if (_time > 0.02f && !_isFly)
            {
                _isFly = true;
                this.GetComponent<Rigidbody2D>().mass = _rigbodyMass * 0.1f;
                GetComponent<Rigidbody2D>().gravityScale = 50;
                this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                this.GetComponent<Rigidbody2D>().AddForce(Vector2.down * Random.Range(3000, 5000));
            }
        }
        else
        {
            // Outside attack state, the original mass and a gravity scale of 4 are restored.
            this.GetComponent<Rigidbody2D>().mass = _rigbodyMass;
            this.GetComponent<Rigidbody2D>().gravityScale = 4;
        }

        // 超出屏幕左侧后销毁
        Vector3 pos = this.transform.position; // 取出当前世二维坐标系中的详细信息
        Vector3 UIPos = Camera.main.WorldToScreenPoint(pos);
        // -200 is given in 1136-pixel reference units and scaled to the real screen: a width of
        // 2272 gives -400.
        if (UIPos.x < (-200) * (Screen.width / 1136.0f))
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D col)           // 触发事件返回一个 Collider2D 对象
    {
        if (col.tag != "playerAni" || ObreFen.SingletonMono<LevelController>.Instance._playerCtr.getIsMecha())
        {
            return;
        }

        if (ObreFen.SingletonMono<LevelController>.Instance.getPropSkill() == PropSkill.PropSkill_wenluan)
        {
            return;
        }
        if (_type == 1)
        {
            this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Freezing both axes holds the chip in place while its pickup effect plays.
            this.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
            this.GetComponent<Rigidbody2D>().constraints |= RigidbodyConstraints2D.FreezePositionY;
        }
        StartCoroutine(chipUpdate());
        // Turning the collider off prevents the same chip from being collected twice.
        this.gameObject.GetComponent<Collider2D>().enabled = false;
        _image.SetActive(false);
        _skDie.gameObject.SetActive(true); 
        _skDie.state.SetAnimation(0, "effect_chi_haode", false);
    }

    IEnumerator chipUpdate()
    {
        ObreFen.SingletonMono<ObreFen.SoundMgr>.Instance.SoundPlay("role_getProp");
        yield return new WaitForSeconds(0.05f);
        ObreFen.SingletonMono<LevelController>.Instance.addChip();
    }
}
