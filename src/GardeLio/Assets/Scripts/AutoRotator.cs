/*
 * Spins its object about the z axis at RotationSpeed degrees per second on each physics step, and
 * holds it still while the shared GameModel reports a pause.
 */
using UnityEngine;
using ObreFen;

public class AutoRotator : MonoBehaviour {
    
    public float RotationSpeed;

    GameModel _gameModel;
	// Use this for initialization
	void Start () {
        _gameModel = Singleton<GameModel>.Instance;

	}

    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        transform.Rotate(new Vector3(0, 0, RotationSpeed * Time.deltaTime));
    }
}
