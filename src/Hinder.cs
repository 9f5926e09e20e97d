/*
 * An obstacle or hazard band that reacts when the player's 'playerAni' collider enters it. The
 * enter coroutine picks the outcome from mecha mode, the active prop skill, _type and the player's
 * state. hinderupdate then plays break effects or reports an achievement count, and leaving a sand
 * or lava band undoes its looping sound and slowdown. An optional Spine object toggles its
 * parent's BoxCollider2D on 'start' and 'stop' events, and initData switches between intact and
 * destroyed visuals.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;
using Spine;
using ObreFen;

public class Hinder : MonoBehaviour {
    public HinderType _type;
    public GameObject _image;
    public SkeletonAnimation _skBg;
    public List<SkeletonAnimation> _skDies;

    private PlayerController playerController;
    private GameModel _gameModel;
    public SkeletonAnimation _skObj;  // 火药桶 动画 特有属性
    public int _hinderType; // 火药桶 类型

	// Use this for initialization
	void Start () {
        _gameModel = Singleton<GameModel>.Instance;

        playerController = GlobalConsts.GetController();

        // Layer 11 is set in code, overriding whatever layer the prefab carries.
        gameObject.layer = 11;
        if (_skObj != null)
        {
            _skObj.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(_skObj_state_Event);
        }

        initData(true);
	}

    void _skObj_state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "start")
        {
            // The parent's collider is live only between the animation's 'start' and 'stop'
            // events.
            _skObj.transform.parent.GetComponent<BoxCollider2D>().enabled = true;
            // 判断 是否 显示在屏幕中
            Vector3 pos = this.transform.position;
            Vector3 screenpos = Camera.main.WorldToScreenPoint(pos);
            // The audible window in pixels scales with width against 1136: on a 1136-wide screen,
            // the sound plays only for 0 < x < 1300, so a spot slightly right of the screen still
            // counts.
            if (screenpos.x < (float)(1300.0 * (Screen.width / 1136.0f)) && screenpos.x > 0)
            {
                SoundMgr.Instance.SoundPlay("scene_penhuokou", false);
            }
        }
        else if (e.Data.Name == "stop")
        {
            _skObj.transform.parent.GetComponent<BoxCollider2D>().enabled = false;
        }

    }

    /// <summary>
    /// A true flag shows the image, background and collider and hides the death skeletons; false
    /// does the reverse and also deactivates the obstacle itself.
    /// </summary>
    public void initData(bool flag)
    {
        if (_image != null)
        {
            _image.SetActive(flag);
        }

        gameObject.SetActive(flag);
        gameObject.GetComponent<Collider2D>().enabled = flag;

        if (_skBg != null)
        {
            _skBg.gameObject.SetActive(flag);
        }

        for (int i = 0; i < _skDies.Count; i++)
        {
            _skDies[i].gameObject.SetActive(!flag);
            if (i == 0)
            {
                // Only the first death skeleton's completion ends the effect, by deactivating the
                // whole obstacle.
                _skDies[i].state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skDie_state_Complete);
            }
        }
    }

    void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag != "playerAni") // 没有碰到主角
        {
            return;
        }

        StartCoroutine(onTriggerEnter(col));
	}

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag != "playerAni") // 没有碰到主角
        {
            return;
        }

        // Only the two band types need undoing on exit; other types keep whatever the enter
        // handling did.
        if (_type == HinderType.HinderType_LiuShaDai || _type == HinderType.HinderType_YanJiangDai)
        {
            StartCoroutine(onTriggerExit(col));
        }
    }

    /// <summary>
    /// 进入 碰撞体 延时
    /// </summary>
    /// <param name="col"></param>
    IEnumerator onTriggerEnter(Collider2D col)
    {
        // In mecha mode, hinderupdate runs first, and gold plus the guidepost count are added
        // after 0.05 s. yield break then skips every branch below, so the player is never slowed,
        // burned or made to fall.
        if (LevelController.Instance._playerCtr.getIsMecha()) // 处于 机甲 状态
        {
            hinderupdate();
            yield return new WaitForSeconds(0.05f);
            LevelController.Instance.addGold(LevelController.Instance._playerCtr._mechaGoldNum);
            LevelController.Instance._guidepostNum += 1;
            if (_type == HinderType.HinderType_normal)
            {
                // Disabling the collider ends further trigger contacts with this obstacle.
                gameObject.GetComponent<Collider2D>().enabled = false;
                int type = (int)ReqParams.eChengJiuType.eChengJiuType_ObsDeathNum;
                Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, 1);
            }
            yield break;
        }
        if (_type == HinderType.HinderType_normal)
        {
            int type = (int)ReqParams.eChengJiuType.eChengJiuType_BulletLeft;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, 1);
        }

        // Branch order matters: Dash, jiasu and rotate state take precedence over the band types.
        // With any of them active, a lava or sand band does nothing beyond hinderupdate.
        PropSkill propSkill = LevelController.Instance.getPropSkill();
        if (propSkill == PropSkill.PropSkill_Dash) // 碰撞 即通过
        {
            CameraFollowTarget.Instance.ShakeSmall();
            yield return new WaitForSeconds(0.05f);
            LevelController.Instance._guidepostNum += 1;
        }
        else if (propSkill == PropSkill.PropSkill_jiasu) // 碰撞 即通过
        {
            CameraFollowTarget.Instance.ShakeSmall();
            yield return new WaitForSeconds(0.05f);
            LevelController.Instance._guidepostNum += 1;
        }
        else if (playerController._isRotateState)
        {
            CameraFollowTarget.Instance.ShakeSmall();
        }
        else if (_type == HinderType.HinderType_YanJiangDai) // 岩浆带
        {
            Debug.Log("碰到岩浆带啦！！！");
            playerController.onCallFire(true);
            SoundMgr.Instance.SoundPlay("role_onburning", false);
            SoundMgr.Instance.SoundPlay("scene_yanjiangdai", true);
        }
        else if (_type == HinderType.HinderType_LiuShaDai) // 流沙岱
        {
            playerController._ReduceSpeedScalse = 0.3f;
            SoundMgr.Instance.SoundPlay("scene_liusha", true);
        }
        else if (playerController._state != PlayerState.PlayerState_Falling && playerController._state != PlayerState.PlayerState_Climbs)
        {
            // Reached only by a player who is neither Falling nor Climbing and matches no case
            // above. In attack state, the shooters' data is reset before the fall.
            if (_gameModel.IsAttackState)
            {
                TuLang.Instance.resetShooterData();
                foreach (GameObject yunshu in LevelController.Instance.m_nYunShuCheList)
                {
                    yunshu.GetComponent<Yunshuche>().resetShooterData();
                }
            }

            // The collider is disabled before the switch to Fall, so this obstacle cannot trigger
            // again during the fall.
            gameObject.GetComponent<Collider2D>().enabled = false;
            LevelController.Instance.onPlayerState(PlayerState.PlayerState_Fall);
            // 调用摄像机的晃动方法
            CameraFollowTarget.Instance.ShakeSmall();
            yield return new WaitForSeconds(0.05f);
        }


        // Every non-mecha path ends here, including the fall path.
        hinderupdate();
    }

    void hinderupdate()
    {
        if (_type == HinderType.HinderType_normal)
        {
            if (_image != null)
            {
                _image.SetActive(false);
            }

            if (_skBg != null)
            {
                _skBg.gameObject.SetActive(false);
            }

            for (int i = 0; i < _skDies.Count; i++)
            {
                _skDies[i].gameObject.SetActive(true);
                _skDies[i].state.SetAnimation(0, "effect_boom", false);
            }

            GameObject particle = null;
            // _hinderType picks the pooled particle: 3 and 4 share one, and values outside 1 to 6
            // get none. The destroy sound below plays either way.
            if (_hinderType == 1)
            {
                particle = Singleton<ObjPool>.Instance.OnGetObj("StoneParticle1", "Particle/");
            }
            else if (_hinderType == 2)
            {
                particle = Singleton<ObjPool>.Instance.OnGetObj("IceParticle1", "Particle/");
            }
            else if (_hinderType == 3 || _hinderType == 4)
            {
                particle = Singleton<ObjPool>.Instance.OnGetObj("StoneParticle2_1", "Particle/");
            }
            else if (_hinderType == 5)
            {
                particle = Singleton<ObjPool>.Instance.OnGetObj("StoneParticle3_1", "Particle/");
            }
            else if (_hinderType == 6)
            {
                particle = Singleton<ObjPool>.Instance.OnGetObj("StoneParticle3_2", "Particle/");
            }
            Vector3 pos = transform.position;
            if (particle != null)
            {
                // z is forced to -10, whatever the obstacle's depth.
                particle.transform.position = new Vector3(pos.x, pos.y, -10);
            }

            SoundMgr.Instance.SoundPlay("obstacles_destory", false);
        }
        else if (_type == HinderType.HinderType_PenHuoKou)
        {
            // Non-normal types keep their visuals and only report their achievement type, once per
            // entry.
            int type = (int)ReqParams.eChengJiuType.eChengJiuType_BurnflameERR;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, 1);
        }
        else if (_type == HinderType.HinderType_YanJiangDai)
        {
            int type = (int)ReqParams.eChengJiuType.eChengJiuType_YanJiangDai;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, 1);
        }
        else if (_type == HinderType.HinderType_LiuShaDai)
        {
            int type = (int)ReqParams.eChengJiuType.eChengJiuType_LiuShaDai;
            Singleton<EntityMgr>.Instance.getPlayer().chengjiuLogic(type, 1);
        }
    }

    IEnumerator onTriggerExit(Collider2D col)
    {
        // A zero-second wait, so the restore happens after a yield rather than inside the trigger
        // callback itself.
        yield return new WaitForSeconds(0f);

        // 如果是流沙岱
        if (_type == HinderType.HinderType_LiuShaDai)
        {
            Debug.Log("出流沙带");
            SoundMgr.Instance.SoundStop("scene_liusha");
            // Undoes the 0.3 scale set on entry.
            playerController._ReduceSpeedScalse = 1f;
        }
        else if (_type == HinderType.HinderType_YanJiangDai)
        {
            SoundMgr.Instance.SoundStop("scene_yanjiangdai");
        }
    }
}
