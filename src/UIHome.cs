/*
 * Drives the home menu. On start it finds the idle tip and shows the more-games button for only
 * one platform value. On each enable it binds the canvas to the main camera, shows or hides the
 * first-charge button from player data, subscribes to the first-charge message and starts the menu
 * music. Update counts idle time to reveal the tip after five seconds, and turns Escape into an ad
 * followed by a platform-dependent dialog or SDK logout. Button handlers reset the tip timer and
 * open other panels through UIManager, while onYesCallBack quits or logs out using a similar
 * platform grouping.
 */
using UnityEngine;
using UnityEngine.UI;
using ObreFen;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using PlatformSdkMgrName;

public class UIHome : UIBase
{
    #region 组件引用
    public Button _startBtn;            //开始按钮
    public Button _taskBtn;             //每日任务
    public Button _rankBtn;             //计时排行
    public Button _settingBtn;          //设置按钮
    public Button _storeBtn;            //商店
    public Button _roleSelectBtn;        //角色选择
    public Button _mapBtn;              //地图
    public Button _mechaBtn;            //机甲
    public Button _moreGameBtn;            //游戏更多
   
    /// <summary>
    /// Seconds counted since the tip was last hidden; it only advances while Update's UIManager
    /// check passes.
    /// </summary>
    private float m_nTipTime;
    private GameObject m_nTipObj;
    /// <summary>
    /// Idle threshold in seconds: after a reset to 0, the tip becomes active once about 5 seconds
    /// of frames have been added to m_nTipTime.
    /// </summary>
    private float m_nTipMaxTime = 5;
    #endregion

    GameModel _gameModel;

    private bool _bShowAds=true;

    private void Start()
    {
        // InitUI must run first because it fills m_nTipObj, which HideTip deactivates; reversed,
        // HideTip would dereference an unset field.
        InitUI();
        HideTip();

        JsonData soundInfo;
        soundInfo = Singleton<JsonConfigManager>.Instance.sound();
        
        if (_bShowAds)
        {
            _bShowAds = false;
        }
    }

    void InitCamera()
    {
        // A camera-space canvas renders through worldCamera at planeDistance units in front of it;
        // running this on every enable fetches the camera again each time the menu reappears.
        GameObject uiCamera = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = uiCamera.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    private void OnEnable()
    {
        InitCamera();
        SetData();
        // The matching removal is in OnRelease, so the subscription lasts from enable until the UI
        // is released.
        NotificationCenter.Get().AddEventListener((uint)(MyUIMsgID.eMsgUIFirstChargeMessage), HideFirstCharge);
        SoundMgr.Instance.BGMPlay("music_main", 1.0f);
    }
    protected override void OnLoadData()
    {
        // Opens the red-version panel only when switch slot 4 equals the RedVersion mode and the
        // BuildMecha flag still equals UnNotice.
        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[4] == (int)swtichType.RedVersion && Singleton<EntityMgr>.Instance.getPlayer().GetRedVersionBought((int)redType.BuildMecha) == (int)redflag.UnNotice)
        {
            StartCoroutine(ShowUIRedVersion());
        }
    }

    private IEnumerator ShowUIRedVersion()
    {
        // Waits 0.1 s, then stores 1 in the BuildMecha flag before opening the panel, passing the
        // same type to the panel as its argument.
        yield return new WaitForSeconds(0.1f);
        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought((int)redType.BuildMecha, 1);
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRedVersion, (int)redType.BuildMecha);
    }

    protected override void OnRelease()
    {
        NotificationCenter.Get().RemoveEventListener((uint)(MyUIMsgID.eMsgUIFirstChargeMessage), HideFirstCharge);
    }
   
    void InitUI()
    {
        // The path is relative to this object; if Panel/Tip is absent, Find returns null and
        // reading gameObject throws.
        m_nTipObj = gameObject.transform.Find("Panel/Tip").gameObject;

        // The more-games entry is visible only for this one platform value; every other platform
        // hides it.
        if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaTelecom)
        {
            _moreGameBtn.gameObject.SetActive(true);
        }
        else
        {
            _moreGameBtn.gameObject.SetActive(false);
        }
    }

    void SetData()
    {
        _gameModel = Singleton<GameModel>.Instance;
        // A first-charge value of 1 hides the button; any other value, including 0, shows it.
        int fdc = Singleton<EntityMgr>.Instance.getPlayer().GetFirstCharge((int)fdcType.Straight);
        bool bBtn = fdc == 1 ? false : true;
        gameObject.transform.Find("Panel/ButtonFirstCharge").gameObject.SetActive(bBtn);
    }
    void HideFirstCharge(Notification e)
    {
            // Finds the home panel by its scene object name instead of using this instance, so the
            // handler needs an active object named exactly UIHome.
            UIHome h=GameObject.Find("UIHome").GetComponent<UIHome>();
            h.transform.Find("Panel/ButtonFirstCharge").gameObject.SetActive(false);
    }

    private void Update()
    {
        // Input and the tip timer are both gated on this UIManager check; while it fails, the
        // timer pauses rather than resets.
        if(Singleton<UIManager>.Instance.UIDicIsHave())
        {
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                // The Delete key erases every PlayerPrefs key stored by the app.
                PlayerPrefs.DeleteAll();
            }
            
            m_nTipTime += Time.deltaTime;
            if (m_nTipTime > m_nTipMaxTime)
            {
                m_nTipObj.SetActive(true);
            }

            // Every Escape press first requests a screen ad, then chooses the exit behavior by
            // platform; a platform in none of the branches gets only the ad.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SDKMgr.Instance.ShowScreenAds();
                if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.Editor)
                {
                    // Opens the window panel with the home type as caller, the cancel operation
                    // and the single window type, then restarts the tip countdown.
                    Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), (int)operationWindow.onCancel, (int)windowType.only);
                    onHideCallBack();
                }
                else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaMobile || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaUnicom || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaTelecom)
                {
                    Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), (int)operationWindow.onCancel, (int)windowType.only);
                    onHideCallBack();
                }
                else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_SanWang)
                {
                    Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), (int)operationWindow.onCancel, (int)windowType.only);
                    onHideCallBack();
                }
                else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Oppo ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Vivo ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_JinLi ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Uc ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_WanDouJia ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AnZhi ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_BaiDu ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_360)
                {
                    // For this group, the dialog appears only when SIMType is the string "0" and
                    // the exit switch is on; in every other case the SDK logout runs instead.
                    if (_gameModel.SIMType.Equals("0"))
                    {
                        if (Singleton<EntityMgr>.Instance.getPlayer().m_nSwitchType[(int)swtichType.exitIsYiMao] == (int)operationYiMao.on)
                        {
                            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), (int)operationWindow.onCancel, (int)windowType.only);
                            onHideCallBack();
                        }
                        else
                        {
                            SDKMgr.Instance.Logout();
                        }
                    }
                    else
                    {
                        SDKMgr.Instance.Logout();
                    }
                }
                else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_HuaWei ||
                    Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_XiaoMi
                    || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_MeiZu
                    || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Lenovo
                    || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Tencent
                    || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AiQiYi
                    || Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_2345
                    )
                {
                    Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), (int)operationWindow.onCancel, (int)windowType.only);
                    onHideCallBack();
                }
            }
        }
    }

    void HideTip()
    {
        // Restarts the idle clock from zero and hides the tip; every menu handler except the
        // more-games and test buttons calls this.
        m_nTipTime = 0;
        m_nTipObj.SetActive(false);
    }

    public void onStartBtn()
    {
        HideTip();

        // Unlike the other buttons, this one closes the other panels while opening the blessing
        // panel, then plays the click sound.
        Singleton<UIManager>.Instance.OpenUICloseOthers(EnumUIType.UIBlessing, GetUIType());
        SoundMgr.Instance.SoundPlay("ui_click", false, 1.0f);
    }

    public void onSettingBtn()
    {
        HideTip();
        Debug.Log("onSettingBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UISetting);
    }

    public void onTaskBtn()
    {
        HideTip();
        Debug.Log("onTaskBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIAchievementTask);
    }

    public void onRankBtn()
    {
        HideTip();

        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRankingList);
    }

    public void onRoleLevelBtn()
    {
        HideTip();

        Debug.Log("onTestBtn onclike");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRoleLevel);
    }

    public void onRoleSelectBtn()
    {
        HideTip();
        Debug.Log("onRoleSelectBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIRoleSelect);
    }

    public void onMechaBtn()
    {
        HideTip();
        Debug.Log("onMechaBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIMecha);
    }

    public void onMapBtn()
    {
        HideTip();
        Debug.Log("onMapBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIMap);
    }

    public void onStoreBtn()
    {
        HideTip();
        Debug.Log("onStoreBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIStore);
    }

    public void onFirstChargeBtn()
    {
        HideTip();
        Debug.Log("onFirstChargeBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIFirstCharge);
    }
    public void onAboutBtn() {
        HideTip();
        Debug.Log("onAboutBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIAbout);
    }
    public void onBigGiftBtn()
    {
        HideTip();
        Debug.Log("onAboutBtn onclike ");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBigGift);
    }

    public void onMoreGameBtn()
    {
        // The tip timer keeps running here because HideTip is not called.
        SDKMgr.Instance.MoreGame();
    }


    public void onTestBtn()
    {
        Debug.Log("onTestBtn onclike");
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBigGift);
    }

    /// <summary>
    /// Closes the window panel first. It then quits the application for the editor and the three
    /// values tested with it, or logs out through the SDK for the second list; any other platform
    /// only closes the window.
    /// </summary>
    void onYesCallBack()
    {
        Debug.Log("onYesCallBack");
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIWindow);
        if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.Editor || 
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaMobile || 
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaUnicom ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaTelecom)
        {
            ExitOK();
        }
        else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_SanWang ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Oppo ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Vivo ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_JinLi ||
           Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_XiaoMi ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Uc ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_WanDouJia ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AnZhi ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_BaiDu ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_360 ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Tencent ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AiQiYi ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_2345 ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_HuaWei ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_MeiZu ||
            Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Lenovo
            )
        {
            SDKMgr.Instance.Logout();
        }
    }

    void onCancelCallBack()
    {

    }

    /// <summary>
    /// Runs right after each Escape dialog opens, so opening the dialog also restarts the idle tip
    /// countdown.
    /// </summary>
    void onHideCallBack() {
        HideTip();
    }

    void ExitOK()
    {
        Application.Quit();
    }

    void AddGold(int count)
    {
        // Writes the user's current gold into the first Text under the ranking button; the count
        // argument is not read.
        _rankBtn.GetComponentInChildren<Text>().text = Singleton<UserModel>.Instance.gold.ToString();
    }
    

    public override EnumUIType GetUIType()
    {
        // UIManager identifies this panel by this value, and the Escape dialog receives it as its
        // caller.
        return EnumUIType.UIHome;
    }
}
