/*
 * Runs the logo screen. It binds the canvas to the main camera, starts the logo fade with a
 * platform-dependent callback, and initializes the platform SDK except on the editor and three
 * listed values. For the second platform list, the fade's end callback advances on its own to the
 * cartoon panel or the loading panel, depending on a player flag. For one platform, the fade's
 * midpoint instead reveals a button whose click opens the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;
using ObreFen;
using PlatformSdkMgrName;
public class UILogo:UIBase
{
    #region 组件引用
    public GameObject _onBtnClick;
    #endregion

    #region 变量
    private GameModel _gameModel;
    bool _IsCompl;
    #endregion

    #region 逻辑方法
    void Start()
    {
        InitCamera();
        InitData();

        _gameModel = Singleton<GameModel>.Instance;
        // Because the flag is cleared just above, the check below always passes, so the SDK init
        // runs on every start for any platform other than the four excluded values.
        _gameModel.IsSDKInited = false;

        #region PlatFormSdkMgr
        if (!_gameModel.IsSDKInited)
        {
            EPlatfrom curPlatFrom = Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom;
            if (curPlatFrom != EPlatfrom.Editor && curPlatFrom != EPlatfrom.EPlatfrom_Andorid_ChinaMobile
                && curPlatFrom != EPlatfrom.EPlatfrom_Andorid_ChinaUnicom
                && curPlatFrom != EPlatfrom.EPlatfrom_Andorid_ChinaTelecom)
            {
                SDKMgr.Instance.InitSanWangSDK();
                _gameModel.IsSDKInited = true;
            }
        }
        #endregion
    }

    private void OnEnable()
    {
        
    }
    void InitCamera()
    {
        GameObject uiCamera = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = uiCamera.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }
    void InitData()
    {
        if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaUnicom)
        {
            // GameObject.Find returns only active objects, so ImageLogo must already be active in
            // the scene for this lookup to succeed.
            GameObject logo = GameObject.Find("ImageLogo");
            logo.SetActive(true);
            FadeInToOut f = logo.GetComponent<FadeInToOut>();
            // This platform gets only the half-way callback, which shows the button; no end
            // callback is set, so moving on is left to the click.
            f.FadeHalfCall = onFadeHalfCall;
        }
        else if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.Editor ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaMobile ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaTelecom ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_SanWang ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Oppo ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Vivo ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_HuaWei ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_JinLi ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_XiaoMi ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Uc ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_WanDouJia ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AnZhi ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_MeiZu ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Lenovo ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_BaiDu ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_360 ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_Tencent ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_AiQiYi ||
                Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_2345
                )
        {
            GameObject logo = GameObject.Find("ImageLogo");
            logo.SetActive(true);
            FadeInToOut f = logo.GetComponent<FadeInToOut>();
            // These platforms get the end callback and advance automatically; platforms in neither
            // list get no callback.
            f.FadeCall = onFadeCall;
        }

    }

    protected override void OnLoadData()
    {
    }

    void onStart()
    {
        // Runs the same routine as the end of the fade.
        onFadeCall();
    }

    void onFadeCall()
    {
        // Opens the cartoon panel when the stored cartoon flag equals the Straight value, and
        // otherwise goes directly to loading.
        int _isComic = Singleton<EntityMgr>.Instance.getPlayer().GetCartoonLooked((int)IsCartoonLooked.Straight);
        if (_isComic == (int)IsCartoonLooked.Straight)
        {
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UICartoon);
        }
        else
        {
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UILoad);
        }
        
    }

    void onFadeHalfCall()
    {
        // Reached from the fade's midpoint on the one platform wired above; it reveals the button
        // bound to onBtnClick.
        _onBtnClick.gameObject.SetActive(true);
    }

    public void onBtnClick()
    {
        // Skips the cartoon check and always opens the loading panel.
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UILoad);
    }
    #endregion
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UILogo;
    }
}
