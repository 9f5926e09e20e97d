/*
 * Runs the about panel. Each time the panel is enabled, it binds its Canvas to the main camera and
 * fills in the info text, sizing the background and text rectangles by the player's platform.
 * OnLoadData plays the show sound. onCloseBtn plays the close sound and asks UIManager to close
 * the UI type that GetUIType reports.
 */
using UnityEngine;
using ObreFen;
using UnityEngine.UI;


public class UIAbout : UIBase
{
    public Text m_nTextCon;
    public Transform m_tImageBg;
    public Transform m_tTextCon;
    public void Start()
    {

    }

    void InitCamera()
    {
        GameObject cameraObj;
        cameraObj = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = cameraObj.GetComponent<Camera>();
        // The canvas renders through the main camera at a plane distance of 10 units.
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }
    void OnEnable()
    {
        // The camera is bound before the text is filled, and this runs on every enable, so the
        // text and sizes are rebuilt each time the panel reopens.
        InitCamera();
        InitData();
    }

    void InitData()
    {
        // This platform gets a larger 1000x600 background and a 940x466 text area, to fit the
        // extra disclaimer lines and the version string from SDKMgr.
        if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom == EPlatfrom.EPlatfrom_Andorid_ChinaTelecom)
        {

            m_tImageBg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1000,600);
            m_tTextCon.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(940, 466);
            m_nTextCon.text = "中文名称:   蓝猫奇幻历险记" + "\n" +"应用类型:   跑酷类" + "\n" + "公司名称:   示范互娱工作室" + "\n" + "客服电话:    400-000-0000      服务时间:   9:00-18:00" + "\n"
            + "免责声明:   本游戏版权归示范互娱工作室所有，游戏中的文" + "\n" + "字、图片等内容均为游戏版权所有者的个人态度或立场，炫彩互动（中" + "\n" + "国电信）对此不承担任何法律责任。" + "\n" + "版本号:   " + SDKMgr.Instance.GetVersion() ;
        }
        else
        {
            // Other platforms use a smaller 770x400 panel with four info lines and no version
            // line.
            m_tImageBg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(770, 400);
            m_tTextCon.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 215);
            
            m_nTextCon.text = "游戏名称:   蓝猫奇幻历险记" + "\n" +"游戏类型:   跑酷类" + "\n" + "公司名称:   示范互娱工作室" + "\n" + "客服电话:    400-000-0000      服务时间:   9:00-18:00";
        }
    }

    protected override void OnLoadData()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false);
    }

    public void onCloseBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false);
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIAbout);
    }
    /// <summary>
    /// This returns the same enum value that onCloseBtn passes to CloseUI.
    /// </summary>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIAbout;
    }
}
