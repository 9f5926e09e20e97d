/*
 * Runs the pre-game blessing screen: a paid roulette picks one of three blessings, and the start
 * button launches or restarts a game depending on which window opened this one. GoToBuy charges 10
 * jewels and starts FixedUpdate stepping a highlight across three slots until a random step count
 * is reached, which stores the blessing on the player. OnLoadData resets the wheel and takes the
 * calling window's name from the UIManager parameter list before clearing it. When switch flag 1
 * is on and bought flags 1 and 7 are clear, a toggle turns the start button into a purchase of the
 * all-roles gift shared with UIBigGift.
 */
using System.Collections.Generic;
using ObreFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIBlessing : UIBase
{
    /// <summary>
    /// Highlight moved over the slots; m_vUpVec keeps its resting position, captured in OnLoadData.
    /// </summary>
    public GameObject m_UpObj;
    /// <summary>
    /// One label per slot; needs at least three, since the selected slot runs from 0 to 2.
    /// </summary>
    public Text[] m_nText;
    public GameObject _ToggleBig;
    public Text _startBtnText;

    private Vector3 m_vUpVec;

    /// <summary>
    /// True while the wheel spins; GoToBuy and StartGame return early until it stops.
    /// </summary>
    private bool m_Start;
    /// <summary>
    /// Steps taken this spin; the spin ends when it reaches m_nMaxTime.
    /// </summary>
    private int m_nCount;
    private int m_nSelect;
    private float m_Time;
    private int m_nMaxTime;

    /// <summary>
    /// Name of the window that opened this one, read from the first UIManager parameter.
    /// </summary>
    private string m_BeforeScene;

    private GameModel _gameModel;

    void Start()
    {
        
    }

    void InitCamera()
    {
        GameObject cameraObject = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = cameraObject.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    /// <summary>
    /// All setup happens here rather than in Start, so it repeats on every enable.
    /// </summary>
    void OnEnable()
    {
        InitCamera();
        InitData();
        InitUI();
        _gameModel = Singleton<GameModel>.Instance;
        InitRedVersionBtn();
    }

    void InitRedVersionBtn()
    {
        // The toggle shows only while switch 1 is on and neither bought flag 1 nor 7 is set.
        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[1] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(1) == 0 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(7) == 0)
        {
            _ToggleBig.SetActive(true);
            _ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn = true;
            _startBtnText.text = "集结龙骑";
        }
        else
        {
            _ToggleBig.SetActive(false);
            _ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn = false;
            _startBtnText.text = "开始游戏";
        }
    }

    /// <summary>
    /// Keeps the start button label in step with the toggle.
    /// </summary>
    public void onToggleSwitch()
    {
        if (_ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn)
        {
            _startBtnText.text = "集结龙骑";
        }
        else
        {
            _startBtnText.text = "开始游戏";
        }
    }

    void InitData()
    {
    }

    void InitUI()
    {

    }

    protected override void OnLoadData()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false, 1f);
        m_vUpVec = m_UpObj.transform.localPosition;
        Singleton<EntityMgr>.Instance.getPlayer()._blessingType = BlessingType.BlessingType_None;
        for (int i = 0; i < m_nText.Length; i++)
            m_nText[i].GetComponent<Text>().color = new Color(255, 255, 255, 255);
        m_UpObj.SetActive(false);

        m_Start = false;
        m_BeforeScene = null;
        // Needs at least one parameter in the list; clearing afterwards keeps it from reaching the
        // next window.
        m_BeforeScene = GetCallFunUI()[0];

        Singleton<UIManager>.Instance.ClearParams();

        _gameModel.IsOnClickBlessing = false;
    }

    public void GoToBuy()
    {
        if (m_Start)
        {
            return;
        }

        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);

        int nJewel = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount;

        if (nJewel >= 10)
        {
            // Called with -10 right after checking for at least 10 jewels, so the setter is used
            // here as a change, not a new total.
            Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(-10);

            // Random.Range with ints excludes the maximum, so a spin lasts 15, 16 or 17 steps.
            m_nMaxTime = 15 + Random.Range(0, 3);

            m_UpObj.transform.localPosition = m_vUpVec;
            m_Start = true;
            m_nSelect = 0;
            m_nCount = 0;
            m_Time = 0;
            m_UpObj.SetActive(true);
            for (int i = 0; i < m_nText.Length; i++)
                m_nText[i].GetComponent<Text>().color = new Color(255, 255, 255, 255);
        }
        else
        {
            // Without enough jewels, a UIWindow is opened instead with parameters 3 and 0.
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), 3, 0);
        }
    }

    public void StartGame()
    {
        if (m_Start)
        {
            return;
        }

        // Same condition as InitRedVersionBtn plus the toggle being on; in that case the purchase
        // replaces starting the game.
        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[1] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(1) == 0 
            && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(7) == 0 && _ToggleBig.transform.Find("ToggleBig").GetComponent<Toggle>().isOn)
        {
            BillingCall();
            return;
        }

        if (m_BeforeScene == "UIHome")
        {
            ObreFen.SingletonMono<GameManager>.Instance.OnPlayGame();

            SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
            SingletonMono<SoundMgr>.Instance.BGMPlay("music_game", 1f);

            // Sets IsOnClickBlessing only while switch 3 is on, bought flag 3 is clear and a map
            // change is pending, consuming IsChangeMap.
            if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[3] == 1 && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought(3) == 0)
            {
                if (_gameModel.IsChangeMap)
                {
                    _gameModel.IsChangeMap = false;
                    _gameModel.IsOnClickBlessing = true;
                }
            }
        }
        else if (m_BeforeScene == "UIPuase")
        {
            SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
            SingletonMono<SoundMgr>.Instance.BGMPlay("music_game", 1f);
            // 游戏重开一局
            SceneManager.LoadScene("Play");
            // SceneManager.LoadScene finishes in the next frame, so this flag is set before the
            // new Play scene starts.
            Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = true;
        }
        else if (m_BeforeScene == "UITaskSettlement")
        {
            SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
            SingletonMono<SoundMgr>.Instance.BGMPlay("music_game", 1f);
            // 游戏重开一局
            SceneManager.LoadScene("Play");
            Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = true;
        }
        else if (m_BeforeScene == "UISettlement")
        {
            SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
            SingletonMono<SoundMgr>.Instance.BGMPlay("music_game", 1f);
            // 游戏重开一局
            SceneManager.LoadScene("Play");
            Singleton<EntityMgr>.Instance.getPlayer().m_nGameReStart = true;
        }
    }

    private void BillingCall()
    {

        // Uses the same payment ID as gift 0 in UIBigGift.
        SDKMgr.Instance.Pay("10", (strID, bSucc) =>
        {
            Debug.Log("BillingResult = " + bSucc);
            if (bSucc)
            {
                SingletonMono<SoundMgr>.Instance.SoundPlay("effect_buyDiamonds", false, 1f);
                _startBtnText.text = "开始游戏";
                switch (strID)
                {
                    case "10":
                        BuyAllRole();
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(1, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(7, 1);
                        // Marks gift 0 owned as UIBigGift would; InitRedVersionBtn then hides the
                        // toggle because bought flags 1 and 7 are now set.
                        Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(0, 1);
                        InitRedVersionBtn();
                        break;
                }
            }

        });
    }

    /// <summary>
    /// Grants the same roles, gold and jewels as UIBigGift's BuyAllRole.
    /// </summary>
    private void BuyAllRole()
    {
        for (int i = 0; i < Singleton<JsonConfigManager>.Instance.roleInfo().Count; i++)
        {
            Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(i, 1);
        }
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(2000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(100);
    }

    void FixedUpdate()
    {
        if (!m_Start)
        {
            return;
        }

        // Adds the frame delta up until 0.04 seconds pass, then advances one step.
        m_Time += Time.deltaTime;
        if(m_Time >= 0.04f)
        {
            m_Time = 0;

            m_nCount++;
            m_nSelect++;
            // The slot cycles 0, 1, 2: after 16 steps from 0 it is 16 % 3 = 1, so the highlight
            // sits at x = 0.
            m_nSelect %= 3;

            m_UpObj.transform.localPosition = new Vector3(-150 + m_nSelect * 150, m_vUpVec.y, m_vUpVec.z);
        }
        
        if(m_nCount >= m_nMaxTime)
        {
            // Slots 0 to 2 are stored as BlessingType values 1 to 3, and the chosen label is
            // recoloured.
            Singleton<EntityMgr>.Instance.getPlayer()._blessingType = (BlessingType)(m_nSelect+1);
            m_Start = false;
            m_nText[m_nSelect].GetComponent<Text>().color = new Color(0.19f, 0.66f, 0.82f, 1f);
        }
    }

    public void ClickBack()
    {
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIBlessing;
    }

    void onYesCallBack()
    {
        Debug.Log("onYesCallBack");
    }

    void onCancelCallBack()
    {
        Debug.Log("onCancelCallBack");
    }

    private List<string> GetCallFunUI()
    {
        return Singleton<UIManager>.Instance.GetParamsList();
    }
}
