/*
 * A coin placed in the level and reused rather than destroyed: initData returns it to the local
 * position captured in Start, and the collection effect's completion only deactivates it. While
 * the cishi prop skill is active, the coin is pulled toward the player. Touching the player plays
 * the effect and credits gold after a short delay.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using ObreFen;

public class Gold : MonoBehaviour {

    public SkeletonAnimation _skDie;
    public GameObject _image;

	// 游戏模式 model
    private GameModel _gameModel;
    private Vector3 _initPos;

	// Use this for initialization
	void Start () {
        _gameModel = Singleton<GameModel>.Instance;

        _initPos = transform.localPosition;

        initData();
        _skDie.state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skDie_state_Complete);
        gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
	}

    /// <summary>
    /// Relies on Start having stored _initPos; if called earlier, it moves the coin to the local
    /// origin.
    /// </summary>
    public void initData() {
        transform.localPosition = _initPos;
        gameObject.SetActive(true);
        _image.SetActive(true);
        _skDie.gameObject.SetActive(false);
    }

    void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        gameObject.SetActive(false);
    }
	
	void FixedUpdate () {
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_cishi)
        {
            Vector3 playerPost = LevelController.Instance._playerCtr.gameObject.transform.position;
            // The pull window along x runs from 1 unit behind the player to under 20 units ahead.
            // With the player at x 100, a coin at 115 is pulled, while coins at 125 or 98.5 are
            // not.
            if ((transform.position.x - playerPost.x) < 20.0f)
            {
                if ((transform.position.x + 1.0f) > playerPost.x)
                {
                    iTween.MoveUpdate(gameObject, playerPost, 1.0f);
                }
            }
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

        // Unlike the spawned coin, this one keeps its collider and body unfrozen. Gold is credited
        // 0.05 s later, and the effect's completion then deactivates the coin.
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
            goldNum = odds;
            LevelController.Instance.addGold(odds);
        }
        int type = 1;
        Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, goldNum);
    }
}
