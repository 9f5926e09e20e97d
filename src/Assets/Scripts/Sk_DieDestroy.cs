/*
 * Plays the _boomName Spine animation once and destroys the object when it completes. It runs at
 * 100x speed in attack state or when any Yunshuche in LevelController's list is clicked. Otherwise
 * the global Time.timeScale is set back to 1.
 */
using UnityEngine;
using ObreFen;

public class Sk_DieDestroy : MonoBehaviour 
{
    private Spine.Unity.SkeletonAnimation _skDie;
    private GameModel _gameModel;
    public string _boomName = "zidan_baozha";

	// Use this for initialization
	void Start () 
    {
        _gameModel = Singleton<GameModel>.Instance;
        this._skDie = this.GetComponent<Spine.Unity.SkeletonAnimation>();
        _skDie.gameObject.SetActive(true);
        _skDie.state.SetAnimation(0, _boomName, false);
        
        if (_gameModel.IsAttackState == true)
        {
            // A time scale of 100 makes the effect finish almost at once, so the object is removed
            // almost immediately.
            _skDie.state.TimeScale = 100.0f;
        }
        else
        {
            bool isYunshucheClicked = false;
            // A single clicked Yunshuche in the list is enough to choose the fast path.
            foreach (GameObject item in ObreFen.SingletonMono<LevelController>.Instance.m_nYunShuCheList)
            {
                if (item.GetComponent<Yunshuche>()._isClicked)
                {
                    isYunshucheClicked = true;
                }
            }

            if (isYunshucheClicked == false)
            {
                Time.timeScale = 1;
            }
            else
            {
                _skDie.state.TimeScale = 100.0f;
            }
        }

        _skDie.state.Complete += new Spine.AnimationState.TrackEntryDelegate(_skDie_state_Complete);
    }

    private void _skDie_state_Complete(Spine.TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }
}
