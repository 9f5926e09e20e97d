/*
 * Scrolls the renderer's main texture sideways while the game is unpaused, not stopped, and
 * LevelController._xSpeed is positive.
 */
using UnityEngine;
using ObreFen;

public class ScrollingEffect : MonoBehaviour
{
    public float m_nSpeed;
    private Renderer m_Obj;
    private float _time;
    private GameModel _gameModel;

	// Use this for initialization
	void Start ()
    {
        m_Obj = GetComponent<Renderer>();
        _time = 0.0f;
        m_Obj.material.mainTextureOffset = new Vector2(0, 0);
        _gameModel = Singleton<GameModel>.Instance;
    }
	
	void FixedUpdate ()
    {
        if (_gameModel.IsPuase == true)
        {
            return;
        }

        if (LevelController.Instance.m_nStopGame == true || LevelController.Instance._xSpeed <= 0)
        {
            return;
        }

        _time += Time.deltaTime;
        // _time only grows while scrolling runs, so pauses freeze the offset. Example: speed 0.2
        // after 7 seconds gives 1.4 % 1 = 0.4.
        float offset = (m_nSpeed * _time) % 1;
        m_Obj.material.mainTextureOffset = new Vector2(offset, m_Obj.material.mainTextureOffset.y);
    }
}
