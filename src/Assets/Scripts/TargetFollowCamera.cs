/*
 * Each unpaused physics step places this object at MyCamera's position, 5 units lower, keeping its
 * own z. ReSetCameraData moves MyCamera back to its position from Awake.
 */
using UnityEngine;
using ObreFen;

public class TargetFollowCamera : SingletonMono<TargetFollowCamera>
{
	private Transform _cameraObj;
	private Vector3 m_nInitPos;
    private GameModel _gameModel;

    public float _xSpeed = 10;
    public float _ySpeed = 10;

	void Awake ()
	{
        _gameModel = Singleton<GameModel>.Instance;
		_cameraObj = GameObject.Find("MyCamera").transform;
		m_nInitPos = _cameraObj.position;
	}

    void FixedUpdate()
    {
        if (_gameModel.IsPuase == true)
        {
            return;
        }

        lookPlayer();
    } 
	
	private void lookPlayer ()
	{
		transform.position = new Vector3 (_cameraObj.position.x, _cameraObj.position.y - 5, transform.position.z);
    }
	
	public void ReSetCameraData ()
	{
		// The camera is found again by name, so a replaced MyCamera object is picked up before it
		// is moved.
		_cameraObj = GameObject.Find("MyCamera").transform;
		_cameraObj.transform.position = m_nInitPos;
	}
}
