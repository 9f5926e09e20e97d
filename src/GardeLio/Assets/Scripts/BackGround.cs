/*
 * Scrolls a two-layer parallax background, with two copies of each layer that leapfrog to tile
 * endlessly. Awake caches the shared GameModel and the transform of the object named MyCamera. On
 * each physics step, unless the model is paused or LevelController reports the game stopped, both
 * copies of the far layer move left at 5% of the level's horizontal speed. Both copies of the near
 * layer move left at 20% of that speed. When a copy falls more than one _width behind the camera's
 * x, it is placed one _width to the right of its partner.
 */
using UnityEngine;
using ObreFen;

public class BackGround : MonoBehaviour {

    public Transform _farLayer1;
    public Transform _farLayer2;
    public Transform _nearLayer1;
    public Transform _nearLayer2;
    GameModel _gameModel;

    Transform _cameraObj;
    /// <summary>
    /// Used both as the distance behind the camera that triggers recycling and as the gap at which
    /// a recycled copy is placed, so it has to match the world width of one layer copy or seams
    /// appear.
    /// </summary>
    public float _width = 68.16f;   //546*320

	// Use this for initialization
	void Awake () {
        _gameModel = Singleton<GameModel>.Instance;
        _cameraObj = GameObject.Find("MyCamera").transform;

	}
	
	// Update is called once per frame
	void Update () {
        if (_gameModel.IsPuase)
        {
            return;
        }
	}

    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
        {
            return;
        }

        if (!LevelController.Instance.m_nStopGame)
        {
            
            
            updateFar();
            updateNear();
        }
        
    }

    void updateFar()
    {
        // A negative level speed is clamped to 0, so the background never scrolls right. For
        // example, a level speed of 20 moves the far pair 1 unit per second.
        float _xSpeedf = LevelController.Instance._xSpeed * 0.05f;
        if (_xSpeedf < 0)
        {
            _xSpeedf = 0;
        }
        _farLayer1.position = new Vector3(_farLayer1.position.x - (_xSpeedf) * Time.deltaTime, _farLayer1.position.y, _farLayer1.position.z);
        _farLayer2.position = new Vector3(_farLayer2.position.x - (_xSpeedf) * Time.deltaTime, _farLayer2.position.y, _farLayer2.position.z);
        // A copy is moved once its x is more than one width behind the camera's x, and it lands
        // one width past its partner so the pair stays adjacent. Because of else-if, at most one
        // copy moves per step.
        if (_cameraObj.position.x - _width > _farLayer1.position.x)
        {
            _farLayer1.position = new Vector3(_farLayer2.position.x + _width, _farLayer1.position.y, _farLayer1.position.z);
        }else if (_cameraObj.position.x - _width > _farLayer2.position.x)
        {
            _farLayer2.position = new Vector3(_farLayer1.position.x + _width, _farLayer2.position.y, _farLayer2.position.z);
        }
    }

    void updateNear()
    {
        float _xSpeedf = LevelController.Instance._xSpeed * 0.1f;
        if (_xSpeedf < 0)
        {
            _xSpeedf = 0;
        }
        // The extra factor of 2 on top of the 0.1 multiplier makes the near pair travel four times
        // as fast as the far pair.
        _nearLayer1.position = new Vector3(_nearLayer1.position.x - (_xSpeedf)*Time.deltaTime*2, _nearLayer1.position.y, _nearLayer1.position.z);
        _nearLayer2.position = new Vector3(_nearLayer2.position.x - (_xSpeedf) * Time.deltaTime * 2, _nearLayer2.position.y, _nearLayer2.position.z);
        // Uses the same recycling rule as the far pair, with the comparison written the other way
        // round.
        if (_nearLayer1.position.x < _cameraObj.position.x - _width)
        {
            _nearLayer1.position = new Vector3(_nearLayer2.position.x + _width, _nearLayer1.position.y, _nearLayer1.position.z);
        }else if (_nearLayer2.position.x < _cameraObj.position.x - _width)
        {
            _nearLayer2.position = new Vector3(_nearLayer1.position.x + _width, _nearLayer2.position.y, _nearLayer2.position.z);
        }
    }
}
