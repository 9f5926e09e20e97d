using System;
using System.Collections.Generic;
using ObreFen;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框。参数：[0] 打开它的界面名，[1] 提示编号（或 EnumWindowType 名字），[2] 窗口种类。
/// 确定 / 取消时关闭自己，并给打开它的界面发 onYesCallBack / onCancelCallBack。
/// </summary>
public class UIWindow : UIBase
{
    public Text _content;

    private string m_nCallFunUI;

    void OnEnable()
    {
        InitCamera();
        InitData();
    }

    void InitCamera()
    {
        GameObject cameraObj = GlobalConsts.GetMainCameraGameObject();
        if (cameraObj != null)
        {
            gameObject.GetComponent<Canvas>().worldCamera = cameraObj.GetComponent<Camera>();
            gameObject.GetComponent<Canvas>().planeDistance = 10;
        }
    }

    protected override void OnLoadData()
    {
        // 已打开时再次打开：重新读参数
        InitData();
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false, 1f);
    }

    void InitData()
    {
        List<string> param = Singleton<UIManager>.Instance.GetParamsList();
        if (param.Count < 2)
        {
            return;
        }

        m_nCallFunUI = param[0];
        if (_content != null)
        {
            _content.text = GetMessage(param[1]);
        }
    }

    string GetMessage(string code)
    {
        int n;
        if (!int.TryParse(code, out n))
        {
            EnumWindowType type;
            if (!Enum.TryParse(code, out type))
            {
                return code;
            }
            n = (int)type;
        }

        switch (n)
        {
            case (int)operationWindow.onCancel:
                return "确定要退出游戏吗？";
            case (int)EnumWindowType.GOLD_NOT_ENOUGH:
                return "金币不足！";
            case (int)EnumWindowType.JEWEL_NOT_ENOUGH:
                return "钻石不足！";
            case 4:
                return "今天的点赞次数已经用完了！";
            default:
                return code;
        }
    }

    public void onYesBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
        Close("onYesCallBack");
    }

    public void onCancelBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false, 1f);
        Close("onCancelCallBack");
    }

    // 先关闭自己再通知打开者（打开者自己再关一次也无妨）
    void Close(string callBack)
    {
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIWindow);
        if (string.IsNullOrEmpty(m_nCallFunUI))
        {
            return;
        }
        GameObject caller = GameObject.Find(m_nCallFunUI);
        if (caller != null)
        {
            caller.SendMessage(callBack);
        }
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIWindow;
    }
}
