/*
 * Turns a pickup into a one-shot effect. A collider tagged playerAni collects it, unless the
 * player is in mecha mode or the level's skill is PropSkill_wenluan. Collecting plays a sound,
 * swaps the background skeleton for the die skeleton, and reports _propType to
 * LevelController.onPropLogic 0.05 seconds later. The object destroys itself when the die
 * skeleton's animation completes.
 */
using UnityEngine;
using System.Collections;
using ObreFen;

public class Prop : MonoBehaviour
{
    public PropSkill _propType;
    public Spine.Unity.SkeletonAnimation _skBg;
    public Spine.Unity.SkeletonAnimation _skDie;
    public GameObject _image;
	
    void Start ()
    {
        _skDie.state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skDie_state_Complete);
        _skBg.gameObject.SetActive(true);
        _skDie.gameObject.SetActive(false);
    }

    private void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update ()
    {	
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag != "playerAni" || LevelController.Instance._playerCtr.getIsMecha() == true)
        {
            return;
        }

        if (LevelController.Instance.getPropSkill() == PropSkill.PropSkill_wenluan)
        {
            return;
        }

        SoundMgr.Instance.SoundPlay("role_getProp", false);
        // Disabling the collider stops later trigger calls, so the prop cannot be collected twice
        // during the delay.
        this.gameObject.GetComponent<Collider2D>().enabled = false;
        _image.SetActive(false);
        _skBg.gameObject.SetActive(false);
        _skDie.gameObject.SetActive(true);

        // Only values strictly between PropSkill_Null and PropSkill_shanbian in enum order get
        // this animation.
        if (_propType < PropSkill.PropSkill_shanbian && _propType > PropSkill.PropSkill_Null)
        {
            _skDie.state.SetAnimation(0, "effect_chi_haode", false);
        }

        StartCoroutine(PropLogic());
    }

    IEnumerator PropLogic()
    {
        yield return new WaitForSeconds(0.05f);
        LevelController.Instance.onPropLogic(_propType);
    }
}
