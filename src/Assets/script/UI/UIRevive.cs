/*
 * Gives the player a timed chance to revive. Update drains a fill bar over _timer seconds and, on
 * expiry, resets the play UI's task tip and opens the settlement screen alone. The _bStart flag
 * gates both the countdown and the paid revive button. Paying stops the countdown, and a failed
 * payment lets it continue from where it stopped.
 */
using UnityEngine;
using ObreFen;
using UnityEngine.UI;

public class UIRevive : UIBase
{
    public Image _timerProgress;
    public int _goldNum;
    public float _timer;
    public Text _goldText;
    public GameObject m_UseButtonImgJewel;
    public Text m_Price;
    float _countTimer = 0;

    bool _bStart;
    // Use this for initialization
    void Start()
    {
        // Start runs after the first OnEnable and overrides any inspector value of _timer with 3
        // seconds.
        _timer = 3;
        _countTimer = 0;
    }


    void OnEnable()
    {
        _countTimer = 0;
        _bStart = true;
        // Price rises with revives already used: 0 gives 10, 1 gives 30, 2 gives 100, 3 gives 200,
        // and anything higher gives 400.
        if (LevelController.Instance._nReviveNum == 0)
        {
            _goldNum = 10;
        }
        else if (LevelController.Instance._nReviveNum == 1)
        {
            _goldNum = 30;
        }
        else if (LevelController.Instance._nReviveNum == 2)
        {
            _goldNum = 100;
        }
        else if (LevelController.Instance._nReviveNum == 3)
        {
            _goldNum = 200;
        }
		else
		{
			_goldNum = 400;
		}
    }

    void InitCamera()
    {
        GameObject subCamer = null;

        subCamer = GlobalConsts.GetMainCameraGameObject();

        gameObject.GetComponent<Canvas>().worldCamera = subCamer .GetComponent<Camera>();

        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void Update()
    {
        if (!_bStart)
        {
            return;
        }
        if (_countTimer <= _timer)
        {
            _countTimer += Time.deltaTime;
            // The bar empties linearly; for example, at 1.5 s of a 3 s timer the fill is 0.5.
            _timerProgress.fillAmount = 1 - _countTimer / _timer;
        }
        else
        {
            // Clearing the flag makes the expiry branch run only once.
            _bStart = false;
            UIPlay m_UIPlay = GameObject.Find("UIPlay").GetComponent<UIPlay>();
            m_UIPlay.InitTaskTipPos();
            UIManager.Instance.OpenUICloseOthers(EnumUIType.UISettlement);
        }
    }



    public void onGlodBtn()
    {
        if (!_bStart)
        {
            return;
        }
        // Stops the countdown and blocks repeat clicks while the payment is pending.
        _bStart = false;
        SoundMgr.Instance.SoundPlay("ui_click", false);
        SDKMgr.Instance.Pay("19", delegate(string strID, bool bSucc)
        {
            Debug.Log("BillingResult = " + bSucc.ToString());
            if (bSucc)
            {
                UIManager.Instance.CloseUI(EnumUIType.UIRevive);
                LevelController.Instance.onRevive();
            }
            else {
                // The timer was not reset, so the countdown resumes with its remaining time.
                _bStart = true;
            }
        });

    }

	public void onFreeBtn()
    {
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIRevive;
    }

    void onYesCallBack()
    {
        Debug.Log("onYesCallBack");


    }

    void onCancelCallBack()
    {
        _bStart = true;
        // Jumping the count to _timer ends the countdown within a frame or two, which leads to the
        // settlement screen.
        _countTimer = _timer;
    }

}
