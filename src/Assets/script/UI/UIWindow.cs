/*
 * Shows a prompt whose text and behavior come from UIManager's parameter list. That list is read
 * in InitData both when the window is enabled and on each OnLoadData, so a window that is already
 * open picks up new arguments. The code parameter is turned into a number for the button logic and
 * into display text. Either button hides the window through UIManager, then sends a named message
 * to the opener, which is found as an active GameObject by the name given in parameter 0. For the
 * two shortage codes, the yes button also opens the store.
 */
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
    private int m_nCode;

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
        // With fewer than two parameters the previous opener name and code are kept.
        if (param.Count < 2)
        {
            return;
        }

        m_nCallFunUI = param[0];
        m_nCode = GetCode(param[1]);
        if (_content != null)
        {
            _content.text = GetMessage(param[1]);
        }
    }

    // 提示编号：数字，或 UIMecha 传来的 EnumWindowType 名字；都不是时为 -1
    int GetCode(string code)
    {
        int n;
        EnumWindowType type;
        if (int.TryParse(code, out n))
        {
            return n;
        }
        return Enum.TryParse(code, out type) ? (int)type : -1;
    }

    string GetMessage(string code)
    {
        switch (GetCode(code))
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
                // Unknown codes fall through to the raw string: for example, a parameter "Hi"
                // gives -1 and the text "Hi".
                return code;
        }
    }

    public void onYesBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
        Close("onYesCallBack");
        // 金币 / 钻石不足：确定后去商店的金币（1）/ 钻石（2）页
        if (m_nCode == (int)EnumWindowType.GOLD_NOT_ENOUGH || m_nCode == (int)EnumWindowType.JEWEL_NOT_ENOUGH)
        {
            // For example, GOLD_NOT_ENOUGH passes 1 as the last argument and JEWEL_NOT_ENOUGH
            // passes 2.
            Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIStore, m_nCallFunUI, 0, 1, m_nCode == (int)EnumWindowType.GOLD_NOT_ENOUGH ? 1 : 2);
        }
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
        // GameObject.Find only finds active objects, so a hidden opener gets no message.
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
