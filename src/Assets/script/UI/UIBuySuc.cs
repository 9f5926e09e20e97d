/*
 * Purchase-success popup opened by UIBigGift after a paid gift: each enable binds its canvas to
 * the main camera and writes the message, loading plays a sound, and the close button shuts it
 * through UIManager.
 */
using System.Collections.Generic;
using ObreFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBuySuc : UIBase
{

    public Text m_nContent;

    void Start()
    {
        InitUI();
    }

    void InitCamera()
    {
        GameObject cameraObject = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = cameraObject.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
        InitCamera();
        InitData();
    }

    protected override void OnLoadData()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false, 1f);
    }


    public void onCloseBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false, 1f);
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIBuySuc);
    }

    void InitData()
    {
        // Set on every enable, so the message is in place each time the popup shows.
        m_nContent.text = "购买成功!";
    }

    void InitUI()
    {
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIBuySuc;
    }

    private List<string> GetCallFunUI()
    {
        return Singleton<UIManager>.Instance.GetParamsList();
    }
}
