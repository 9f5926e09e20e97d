/*
 * Moves a projectile and decides what its hits do. FixedUpdate picks a movement mode from m_State:
 * steer to a fixed point (_endPos), chase a GameObject (_endObj), or fly on a fixed diagonal once
 * that object is gone. All movement stops while GameModel.IsPuase is true. OnTriggerEnter2D
 * chooses an outcome from the other collider's tag or name together with this bullet's own
 * GameObject name. An outcome can be damage, sounds, a pooled explosion from PlayBoomSk or a
 * camera shake. A bullet that is not destroyed earlier removes itself two seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObreFen;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Static handle to the most recently awakened bullet. Each new bullet overwrites it, and
    /// OnDestroy clears it only if the destroyed bullet is still the one held.
    /// </summary>
    private static Bullet m_Instance = null;

    public static Bullet Instance
    {
        get
        {
            return m_Instance;
        }
    }

    [HideInInspector]
    public ButtleType m_State;

    private float m_speed = 5f;

    [HideInInspector]
    public Vector3 _endPos = Vector3.zero;

    [HideInInspector]
    public GameObject _endObj;
    [HideInInspector]
    public int _moveSpeed;

    private GameModel _gameModel;

    public enum ButtleType : int
    {
        None = 0,
        Normal = 1,
        ZhuiZongDan = 2,
    }


    private void Awake()
    {
        m_Instance = this;
    }


    private void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

	void Start ()
    {
        // Cached here for FixedUpdate. This works because Unity calls Start before the first
        // FixedUpdate.
        _gameModel = Singleton<GameModel>.Instance;
        // Lifetime cap: the object is destroyed two seconds after Start even if it never reaches a
        // target.
        Destroy(this.gameObject, 2f);
    }

    void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }

    private Vector3 moveDir;
    private float GetDistane(Vector3 posA, Vector3 posB)
    {
        return Vector3.Distance(posA, posB);
    }

	void FixedUpdate ()
    {
        if (_gameModel.IsPuase)
            return;

        if(m_State == ButtleType.Normal)
        {
            if (_endPos != Vector3.zero)
            {
                // The direction is recomputed every step from the current position. z is zeroed so
                // the sprite turns only in the 2D plane. Atan2 gives degrees, so a moveDir of
                // (0.707, 0.707) gives 45.
                moveDir = _endPos - this.transform.localPosition;
                moveDir.z = 0f;
                moveDir.Normalize();

                var dir = Mathf.Atan2(moveDir.y, moveDir.x) * Mathf.Rad2Deg;

                // MoveTowards never overshoots, so the bullet lands exactly on _endPos. At a
                // _moveSpeed of 20 and a 0.02 s step, it moves at most 0.4 units per step.
                this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, _endPos, _moveSpeed * Time.deltaTime);
                this.transform.localRotation = Quaternion.Euler(0f, 0f, dir);

                // Being within 0.1 units counts as arrival. Destroy takes effect only at the end
                // of the frame, so PlayBoomSk below can still read this transform's position.
                if (GetDistane(_endPos, this.transform.localPosition) < 0.1f)
                {
                    Destroy(this.gameObject);

                    PlayBoomSk("bullet_boom", 2.0f);
                    SingletonMono<SoundMgr>.Instance.SoundPlay("bullet_boom");
                }
            }

        }
        else if (m_State == ButtleType.ZhuiZongDan)
        {
            if (_endObj != null)
            {
                // Chasing mode retargets every step, so a moving target is followed.
                moveDir = _endObj.transform.position - this.transform.localPosition;
                moveDir.z = 0f;
                moveDir.Normalize();

                var dir = Mathf.Atan2(moveDir.y, moveDir.x) * Mathf.Rad2Deg;

                this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, _endObj.transform.position, _moveSpeed * Time.deltaTime);
                this.transform.localRotation = Quaternion.Euler(0f, 0f, dir);

                if (GetDistane(_endObj.transform.position, this.transform.localPosition) < 0.3f)
                {
                }
            }
            else
            {
                // Once the chased object is gone, the bullet keeps flying along (3.5, -1.4, 0)
                // times 30 per second, tilted to -35 degrees. That is (2.1, -0.84) in a 0.02 s
                // step.
                this.transform.localRotation = Quaternion.Euler(0f, 0f, -35f);
                Vector3 dir = new Vector3(3.5f, -1.4f, 0f);
                Vector3 dir_speed = dir * Time.deltaTime * 30;
                this.transform.position += dir_speed;
            }
        }

	}

    private void PlayBoomSk(string name, float scale)
    {
        // Takes an explosion from the pool under "PlayerPrefab/" and renames it "bullet_boom"
        // whatever name was requested. It is scaled uniformly (2 gives (2,2,2)), placed at the
        // bullet's world position, and a small camera shake follows.
        GameObject boomObj = Singleton<ObjPool>.Instance.OnGetObj(name,"PlayerPrefab/");        
        boomObj.name = "bullet_boom"; 
        boomObj.transform.localScale = Vector3.one * scale;
        boomObj.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z); 
        CameraFollowTarget.Instance.ShakeSmall();
    
    }

    /// <summary>
    /// Only the first matching branch runs; a pairing not listed here does nothing. Most checks use
    /// col.tag, but "fangyu2" is matched by the collider object's name.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "floor" && transform.name == "herobullet")
            {
                SoundMgr.Instance.SoundPlay("bullet_boom");
                Destroy(gameObject);

                PlayBoomSk("bullet_boom", 2.0f);
            }
        else if (col.tag == "floor" && transform.name == "zhuizongdan")
            {
                Destroy(this.gameObject);

                PlayBoomSk("daodan_boom", 3f);

                SingletonMono<SoundMgr>.Instance.SoundPlay("prop_daodanbaozha");
            }
        else if (col.tag == "tulangbody" && transform.name == "herobullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            Destroy(gameObject);
            
            int hurt = _gameModel.HeroAttack;

            TuLang.Instance.SetHP(hurt);

             PlayBoomSk("bullet_boom", 2.0f);
        }
        else if (col.tag == "tulangbody" && transform.name == "bullet_yuanzhu" && TuLang.Instance._isClicked)
        {
            
            // This bullet damages TuLang only while TuLang.Instance._isClicked is true. Otherwise
            // no branch matches and the bullet keeps flying.
            Destroy(gameObject);

            TuLang.Instance.SetHP(50f);
            SingletonMono<SoundMgr>.Instance.SoundPlay("prop_daodanbaozha");

            PlayBoomSk("bullet_boom", 3.0f);
        }
        else if (col.tag == "yunshuche" && transform.name == "bullet_yuanzhu")
        {
            
            Destroy(gameObject);
            // SetHP assumes the collider carries a Yunshuche component. If it does not,
            // GetComponent returns null and this call throws.
            Yunshuche yunshuche = col.gameObject.GetComponent<Yunshuche>();
            yunshuche.SetHP(1,50f,true);
            SingletonMono<SoundMgr>.Instance.SoundPlay("prop_daodanbaozha");

            PlayBoomSk("bullet_boom", 3.0f);
        }
        else if (col.tag == "yunshuche" && transform.name == "herobullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            Destroy(gameObject);

            Yunshuche yunshuche = col.gameObject.GetComponent<Yunshuche>();
            int hurt = _gameModel.HeroAttack;

            yunshuche.SetHP(0, hurt, false);
        }
        else if (col.tag == "yunshuche" && transform.name == "mechabullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            Destroy(gameObject);

            Yunshuche yunshuche = col.gameObject.GetComponent<Yunshuche>();
            int hurt = _gameModel.MechaAttack;

            yunshuche.SetHP(0, hurt, false);
        }
        else if (col.tag == "yunshuche" && transform.name == "zhuizongdan")
        {
            Destroy(gameObject);

            Yunshuche yunshuche = col.gameObject.GetComponent<Yunshuche>();

            yunshuche.SetHP(1, 10000, true);

            SingletonMono<SoundMgr>.Instance.SoundPlay("prop_daodanbaozha");

        }
        else if (col.gameObject.name == "fangyu2" && transform.name == "tulangBullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            Destroy(gameObject);

            PlayBoomSk("bullet_boom", 1.5f);
        }
        else if (col.gameObject.name == "fangyu2" && transform.name == "yunshucheBullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            Destroy(gameObject);

            PlayBoomSk("bullet_boom", 1.5f);
        }
        else if (col.tag == "playerAni" && transform.name == "tulangBullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
       
            // When an enemy bullet hits the player, the hit is absorbed with only a camera shake
            // if any of these hold: defense is active, the Dash or jiasu prop skill is active, or
            // the player is in its rotate state. Otherwise PlayerFall starts.
            PropSkill ps = LevelController.Instance.getPropSkill();

            if (_gameModel.IsDefense == true)
            {
                CameraFollowTarget.Instance.ShakeSmall();
                // This return skips the Destroy below. In defense the bullet therefore stays alive
                // until its lifetime ends or another trigger removes it.
                return;
            }

            if(ps == PropSkill.PropSkill_Dash) //护盾
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else if(ps == PropSkill.PropSkill_jiasu) //加速
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else if (LevelController.Instance._playerCtr._isRotateState == true)
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else
                StartCoroutine(PlayerFall());

            // StartCoroutine runs PlayerFall up to its first yield immediately, so the fall state
            // is already set when this Destroy is queued.
            Destroy(gameObject);
            PlayBoomSk("bullet_boom", 2.0f);
        }
        else if (col.tag == "playerAni" && transform.name == "yunshucheBullet")
        {
            SoundMgr.Instance.SoundPlay("bullet_boom");
            // Mirrors the tulangBullet branch above; keep the two in step when changing hit rules.
            PropSkill ps = LevelController.Instance.getPropSkill();

            if (_gameModel.IsDefense == true)
            {
                CameraFollowTarget.Instance.ShakeSmall();
                return;
            }

            if (ps == PropSkill.PropSkill_Dash) //护盾
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else if (ps == PropSkill.PropSkill_jiasu) //加速
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else if (LevelController.Instance._playerCtr._isRotateState == true)
            {
                CameraFollowTarget.Instance.ShakeSmall();
            }
            else
                StartCoroutine(PlayerFall());

            Destroy(gameObject);
            PlayBoomSk("bullet_boom", 2.0f);
        }
    }

    /// <summary>
    /// Disables this bullet's collider first, so it raises no further trigger callbacks. It then
    /// switches the level to PlayerState_Fall and shakes the camera.
    /// </summary>
    IEnumerator PlayerFall()
    {
        //彻底死了
        gameObject.GetComponent<Collider2D>().enabled = false;
        LevelController.Instance.onPlayerState(PlayerState.PlayerState_Fall);
        CameraFollowTarget.Instance.ShakeSmall();

        yield return new WaitForSeconds(0.05f);

        Destroy(this.gameObject);
        
    }
}
