/*
 * Makes a trail flicker by setting its start width to the captured base width plus a random 0 to
 * 0.5 on every other unpaused physics step.
 */
using UnityEngine;
using ObreFen;

public class GroundParticle : MonoBehaviour {
    TrailRenderer trailRenderer;
    float nowwidth;
    int time;

    GameModel _gameModel;

	// Use this for initialization
	void Start () {
	    _gameModel = Singleton<GameModel>.Instance;

        trailRenderer = gameObject.GetComponent<TrailRenderer>();
        nowwidth = trailRenderer.startWidth;
        time = 0;
	}
	
	void FixedUpdate () {
        if (_gameModel.IsPuase)
        {
            return;
        }

        // Alternates 1, 0, 1, 0; on the 0 steps the width keeps its last random value.
        time = ++time % 2;
        if (time == 1)
            trailRenderer.startWidth = nowwidth + Random.Range(0, 0.5f); ;

	}
}
