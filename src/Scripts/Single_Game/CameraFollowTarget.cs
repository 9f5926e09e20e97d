/*
 * Keeps a camera rig trailing the player and zooms the child "Main Camera" by changing its
 * orthographic size. Each FixedUpdate (skipped while paused, in Ready, or when LevelController
 * stops the game) runs three steps in order. SnowLogic runs first. ShootCamera then shifts the
 * horizontal margin according to _isCanShoot. SetCameraFollow then uses that margin, a downward
 * ground raycast and the player's speed to move and zoom. Start also builds two map-specific
 * particle effects for SnowLogic to cross-fade, and other scripts shake the rig through named
 * clips on m_nShakeSmall.
 */
using System;
using UnityEngine;
using ObreFen;
public class CameraFollowTarget : MonoBehaviour
{
    private static CameraFollowTarget m_Instance = null;
    public static CameraFollowTarget Instance
    {
        get
        {
            return m_Instance;
        }
    }

    [Serializable]
    public class Param
    {
        public Vector2 m_nMargin = new Vector2(1f, 5f);                          //主角间距
        public Vector2 m_nFollowMaxSpeed = new Vector2(.4f, .4f);
        public float m_nScreenOGInitSize =15f;
        public float m_nScreenOGSizeHoming = 0.1f;
        public Vector2 m_nFollowSpeed = new Vector2(.01f, .01f);
    }

    public Param m_nParam;
    public LayerMask _groundLayer;

    private GameObject m_nFollowObj;                 //目标物体
    private Transform m_nPlayerTransform;
    private PlayerController m_nPlayerCtr;

    public float moveSpeedx;
    public float moveSpeedy;

    public Animation m_nShakeSmall;
    public float _scaleTime = 0.2f;
    public float _AddSpeedTime = 0.2f;

    /// <summary>
    /// Follow mode. Modes 1 and 2 pull the margin left in ShootCamera. Modes 0 and 2 use the
    /// distance- and speed-based zoom; any other value eases the zoom toward 10.
    /// </summary>
    public int _isCanShoot = 0;
    public GameObject _sotfSnow2;
    public GameObject _sotfSnow3;

    private int _snowID;
    private float _snowTime;
    private GameModel _gameModel;
    private void Awake()
    {
        m_Instance = this;
        m_nFollowObj = GlobalConsts.GetControllerGameObject();
        m_nPlayerTransform = m_nFollowObj.transform;
     
    }
    private void OnDestroy()
    {
        // Clears the static handle whenever any instance is destroyed, not only the current one.
        if (m_Instance != null)
        {
            m_Instance = null;
        }
    }

    GameObject _Particle1;
    GameObject _Particle2;

    void Start()
    {
        _gameModel = Singleton<GameModel>.Instance;
        m_nPlayerCtr = GlobalConsts.GetController();
        transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = m_nParam.m_nScreenOGInitSize;
        moveSpeedx = m_nParam.m_nFollowSpeed.x;
        moveSpeedy = m_nParam.m_nFollowSpeed.y;

        int mapID = _gameModel.UsedMapID;


        // Child names are built from the map id. For example, UsedMapID 3 needs the children
        // "map3_1" and "map3_2" and the pool entries "Particle3_1" and "Particle3_2". A missing
        // child makes Find return null, and .gameObject then throws.
        _Particle1 = transform.Find("map"+ mapID + "_1").gameObject;
        _Particle2 = transform.Find("map" + mapID + "_2").gameObject;

        _sotfSnow2 = Singleton<ObjPool>.Instance.OnGetObj("Particle" + mapID + "_1", "Particle/");
        _sotfSnow2.transform.parent = _Particle1.transform;
        _sotfSnow2.transform.localScale = Vector3.one;
        _sotfSnow2.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        _sotfSnow2.transform.position = new Vector3(_Particle1.transform.position.x, _Particle1.transform.position.y, _Particle1.transform.position.z);
        _sotfSnow2.SetActive(false);

        _sotfSnow3 = Singleton<ObjPool>.Instance.OnGetObj("Particle" + mapID + "_2", "Particle/");
        _sotfSnow3.transform.parent = _Particle2.transform;
        _sotfSnow3.transform.localScale = Vector3.one;
        _sotfSnow3.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        _sotfSnow3.transform.position = new Vector3(_Particle2.transform.position.x, _Particle2.transform.position.y, _Particle2.transform.position.z);
        _sotfSnow3.SetActive(false);

        m_nShakeSmall.Stop();

        // _snowID starts at 0, so this call sets it to 2 and resets the timer. The first effect is
        // therefore shown from the first FixedUpdate.
        SoftSnowChange(2);
        _snowID = 2;
    }
    void Update()
    {

        if (_gameModel.IsPuase)
            return;
        // Ties the physics step to timeScale so slow motion keeps the same steps per real second.
        // At timeScale 0.5 the step is 0.008 game seconds, which is still 0.016 real seconds.
        Time.fixedDeltaTime = 0.016f * Time.timeScale;
    }
    void FixedUpdate()
    {
        if (_gameModel.IsPuase)
            return;

        if (GameManager.Instance.m_State == GameState.Ready || LevelController.Instance.m_nStopGame)
            return;

        SnowLogic();
        ShootCamera();
        SetCameraFollow();
    }

    void FollowMoveLogic()
    {
        float x = m_nPlayerTransform.position.x + m_nParam.m_nMargin.x;
        float y = m_nPlayerTransform.position.y + m_nParam.m_nMargin.y;
        float smoothDampX = Mathf.Lerp(transform.position.x, x, moveSpeedx);
        float smoothDampY = Mathf.Lerp(transform.position.y, y, moveSpeedy);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(m_nPlayerTransform.position);
        float oldSize = transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize;

        transform.position = new Vector3(smoothDampX, smoothDampY, transform.position.z);

        transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = oldSize;
        transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = Mathf.Clamp(transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize, 13f, 20f);

    }

    /// <summary>
    /// 设置摄像机跟踪  y轴具有弹性
    /// </summary>
    public void SetCameraFollow()
    {
        int isHelp = ObreFen.Singleton<EntityMgr>.Instance.getPlayer().GetIsHelp(0);
        // The follow factors grow each fixed step up to the maximum. From the default 0.01, x
        // reaches 0.4 after 488 steps and y after 390.
        moveSpeedx += 0.0008f;
        moveSpeedy += 0.001f;
        moveSpeedx = Mathf.Clamp(moveSpeedx, m_nParam.m_nFollowSpeed.x, m_nParam.m_nFollowMaxSpeed.x);
        moveSpeedy = Mathf.Clamp(moveSpeedy, m_nParam.m_nFollowSpeed.y, m_nParam.m_nFollowMaxSpeed.y);

        //射线检测
        Vector2 raystart = (Vector2)m_nPlayerTransform.position; //射线起始坐标
        raystart.x -= 0.15f;
        raystart.y += 0.4f;
        Vector2 raydir = Vector2.down; //射线方向
        float raylen = 100f;           //射线检测长度
        Debug.DrawRay(raystart, raydir, Color.green); //画线

        //2、执行射线检测并存储结果
        RaycastHit2D hit = Physics2D.Raycast(raystart, raydir, raylen, _groundLayer);
        if (hit.collider == null)
        {
            // If no ground is found, the player is lifted 1 unit and the camera skips this step.
            // This repeats every step until the 100-unit ray hits _groundLayer.
            m_nPlayerTransform.position = new Vector3(m_nPlayerTransform.position.x, m_nPlayerTransform.position.y + 1f, m_nPlayerTransform.position.z);
            return;
        }
        
        //距离
        float dis = Mathf.Abs(m_nPlayerTransform.position.y - hit.point.y);//主角和地面y距离
        float x = m_nPlayerTransform.position.x + m_nParam.m_nMargin.x;
        // Only 40% of the player's height above ground moves the camera. With ground at y 0, the
        // player at y 10 and a margin y of 5, the target is 9 rather than 15.
        float y = hit.point.y + dis * 0.4f + m_nParam.m_nMargin.y;
        //插值
        float smoothDampX = Mathf.Lerp(transform.position.x, x, moveSpeedx);
        float smoothDampY = Mathf.Lerp(transform.position.y, y, moveSpeedy);

        transform.position = new Vector3(smoothDampX, smoothDampY, transform.position.z);

        float player_add = 0;
        float player_speed = m_nPlayerCtr.GetComponent<Rigidbody2D>().velocity.x;

        // Only speed above _xRoleSpeed widens the view, at 0.4 per unit: being 5 units over adds 2
        // to the target size.
        if (player_speed > m_nPlayerCtr._xRoleSpeed)
        {
            player_add = (m_nPlayerCtr.GetComponent<Rigidbody2D>().velocity.x - m_nPlayerCtr._xRoleSpeed) * 0.4f;
        }

        if (_isCanShoot == 0 ||_isCanShoot == 2)
        {
            float targerSize = transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize;
            // The target zoom is 11, plus a tenth of the ground distance, plus the speed term: for
            // example 11 + 1 + 2 = 14. SmoothStep approaches it, and the result is then clamped to
            // 8..17.
            targerSize = Mathf.SmoothStep(targerSize, 11f + dis * 0.1f + player_add, m_nParam.m_nScreenOGSizeHoming);
            transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = targerSize;
            transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = Mathf.Clamp(transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize, 8f, 17f);
        }
        else
        {
            float targerSize = transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize;
            // Any other mode eases toward size 10 at 20% per step, with no clamp.
            targerSize = Mathf.Lerp(targerSize, 10, 0.2f);
            transform.gameObject.transform.Find("Main Camera").GetComponent<Camera>().orthographicSize = targerSize;
        }
    }


    public void ShootCamera() //吸怪插值
    {
        // Writes the lerped value back, so the margin converges geometrically on the mode's
        // target. In mode 0, starting from 1, it goes to 1.15, then 1.285, and on toward 2.5. The
        // inspector value is only a starting point.
        float x = m_nParam.m_nMargin.x;

        if (_isCanShoot == 1)
            x = Mathf.Lerp(x, -8f, _scaleTime);
        else if (_isCanShoot == 2)
            x = Mathf.Lerp(x, -9f, _AddSpeedTime);
        else
            x = Mathf.Lerp(x, 2.5f, 0.1f);

        m_nParam.m_nMargin.x = x;
    }

    public void ShakeSmall()
    {
        // Each shake needs an Animation clip with exactly this name on m_nShakeSmall.
        m_nShakeSmall.Play("ShakeSmall");
    }

    public void PlayBossShake()
    {
        m_nShakeSmall.Play("BossShake");
    }

    public void StopBossShake()
    {
        m_nShakeSmall.Stop("BossShake");
    }

    public void ShakeSmallLoop()
    {
        m_nShakeSmall.Play("ShakeSmallLoop");
    }

    public void StopShakeSmallLoop()
    {
        m_nShakeSmall.Stop("ShakeSmallLoop");
    }

    private void SnowLogic()
    {
        if(_snowID == 1)
        {

        }else if(_snowID == 2)
        {
            // Mode 2 shows the first effect and hides the second only after 1.5 s. Mode 3 shows
            // the second and hides the first after 0.8 s. Both effects overlap briefly during a
            // switch, and mode 1 changes nothing.
            _sotfSnow2.SetActive(true);
            _snowTime += Time.deltaTime;
            if (_snowTime > 1.5f)
                _sotfSnow3.SetActive(false);
        }
        else if (_snowID == 3)
        {
            _sotfSnow3.SetActive(true);
            _snowTime += Time.deltaTime;
            if (_snowTime > 0.8f)
                _sotfSnow2.SetActive(false);
        }
    }

    public void SoftSnowChange(int id)
    {
        // Repeated requests for the current id are ignored, so the overlap timer is not restarted.
        if(_snowID != id)
        {
            _snowID = id;
            _snowTime = 0;
        }
    }


}
