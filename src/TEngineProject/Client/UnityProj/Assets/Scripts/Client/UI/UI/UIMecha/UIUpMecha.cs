/*
 * Shows a confirmation dialog for upgrading one mecha by a level. On enable it reads two UIManager
 * parameters, the name of the caller's GameObject and the mecha ID. From the mecha config it then
 * picks the currency icon by uptype, takes the price for the current level and fills two attribute
 * texts, one for the current level and one for the next. The OK button checks the matching
 * currency. If there is enough, it raises the level, deducts the price, sends onYesCallBack to the
 * caller by name and closes; otherwise it opens UIWindow.
 */
using UnityEngine;
using ObreFen;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class UIUpMecha : UIBase
{
    public Image m_nUpImage = null;
    public Text m_nTextPrice = null;
    public Text m_Character1 = null;
    public Text m_Character2 = null;

    private JsonData m_JsonMechaInfo;
    private int m_nMechaID;
    private int m_nUpType;
    private int m_nUpPrice;

    string m_nCallFunUI;

    void Start()
    {
        InitData();
        InitUI();
    }

    private void InitCamera()
    {
        GameObject obj = GlobalConsts.GetMainCameraGameObject();
        this.gameObject.GetComponent<Canvas>().worldCamera = obj.GetComponent<Camera>();
        this.gameObject.GetComponent<Canvas>().planeDistance = 10;
    }
    void OnEnable()
    {
        InitCamera();

        // Both parameters must be present and the second must parse as an int; the list is cleared
        // at the end of this method.
        m_nCallFunUI = GetCallFunUI()[0];
        m_nMechaID = int.Parse(GetCallFunUI()[1]);
        m_JsonMechaInfo = Singleton<JsonConfigManager>.Instance.mechasInfo();

        int mechaLevel = Singleton<EntityMgr>.Instance.getPlayer().GetMechaLevel(m_nMechaID, 1);

        m_nUpType = int.Parse(m_JsonMechaInfo[m_nMechaID]["uptype"].ToString());
        string resource = null;
        if (m_nUpType == 0)
        {
            resource = "Textures/Common/common_anniu_shuijing";
        }
        else if (m_nUpType == 1)
        {
            resource = "Textures/Common/common_anniu_zuanshi";
        }
        else if (m_nUpType == 2)
        {
            resource = "Textures/Shop/shop_btn_renminbi_icon";
        }
        Sprite icon = new Sprite();
        icon = Resources.Load(resource, icon.GetType()) as Sprite;
        m_nUpImage.sprite = icon;

        string upPrice = m_JsonMechaInfo[m_nMechaID]["upprice"].ToString();
        string[] upPriceArr = upPrice.Split(',');
        int level = Singleton<EntityMgr>.Instance.getPlayer().GetMechaLevel(m_nMechaID, 1);
        // upprice is a comma list indexed by the current level. For "100,200,400" at level 1 the
        // price is 200. A level past the end of the list throws.
        m_nUpPrice = int.Parse(upPriceArr[level]);
        m_nTextPrice.text = "" + m_nUpPrice.ToString();

        string m_CharacterStr = m_JsonMechaInfo[m_nMechaID]["character"].ToString();

        string m_Character1Str = m_CharacterStr;
        string m_Character2Str = m_CharacterStr;

        // updata holds '|'-separated "token,base,step" entries. Each token in the character
        // template is replaced by base + (level - 1) * step for the current text, and by base +
        // level * step for the next text. For "X,10,5" at level 2, these are 15 and 20. The next
        // text also gets "·" replaced with ">>".
        string m_BaseStr = m_JsonMechaInfo[m_nMechaID]["updata"].ToString();
        string[] m_Arr = m_BaseStr.Split('|');
        for (int i = 0; i < m_Arr.Length; i++)
        {
            if (m_Arr[i] != null)
            {
                string[] k = m_Arr[i].Split(',');
                m_Character1Str = m_Character1Str.Replace(k[0], (int.Parse(k[1]) + (mechaLevel - 1) * int.Parse(k[2])).ToString());
                m_Character1.text = m_Character1Str;

                string[] k2 = m_Arr[i].Split(',');
                m_Character2Str = m_Character2Str.Replace(k2[0], (int.Parse(k2[1]) + (mechaLevel) * int.Parse(k2[2])).ToString());
                m_Character2Str = m_Character2Str.Replace("·", ">>");
                m_Character2.text = m_Character2Str;
            }
        }

        UIManager.Instance.ClearParams();
    }

    protected override void OnLoadData()
    {
        SoundMgr.Instance.SoundPlay("ui_show");
    }

    public void onCloseBtn()
    {
        SoundMgr.Instance.SoundPlay("ui_close");
        UIManager.Instance.CloseUI(EnumUIType.UIUpMecha);
    }

    public void onOKBtn()
    {
        SoundMgr.Instance.SoundPlay("ui_click");

        int gold = Singleton<EntityMgr>.Instance.getPlayer().m_nGameGoldCount;
        int jewel = Singleton<EntityMgr>.Instance.getPlayer().m_nGameJewelCount;

        // uptype 0 pays with gold and 1 with jewels. The level rises before the price is deducted
        // and the caller is notified.
        if (m_nUpType == 0)
        {
            if (gold >= m_nUpPrice)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetMechaLevel(m_nMechaID, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(-m_nUpPrice);

                // GameObject.Find looks up the caller by the name passed in, and
                // SendMessageUpwards calls onYesCallBack on it and on its parents.
                GameObject.Find(m_nCallFunUI).SendMessageUpwards("onYesCallBack");
                UIManager.Instance.CloseUI(EnumUIType.UIUpMecha);
                SoundMgr.Instance.SoundPlay("effect_buyGems");
            }
            else
            {
                // Not enough gold opens UIWindow with arguments 2, 0; not enough jewels uses 3, 0.
                UIManager.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), 2, 0);
            }
        }
        else if (m_nUpType == 1)
        {
            if (jewel >= m_nUpPrice)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetMechaLevel(m_nMechaID, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(-m_nUpPrice);

                GameObject.Find(m_nCallFunUI).SendMessageUpwards("onYesCallBack");
                UIManager.Instance.CloseUI(EnumUIType.UIUpMecha);
                SoundMgr.Instance.SoundPlay("effect_buyGems");
            }
            else
            {
                UIManager.Instance.OpenUI(EnumUIType.UIWindow, GetUIType(), 3, 0);
            }
        }
    }

    private void InitData()
    {

    }

    private void InitUI()
    {
    }

    private void onYesCallBack()
    {
        Debug.Log("onYesCallBack");
    }

    private void onCancelCallBack()
    {
        Debug.Log("onCancelCallBack");
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIUpMecha;
    }

    private List<string> GetCallFunUI()
    {
        return UIManager.Instance.GetParamsList();
    }
}
