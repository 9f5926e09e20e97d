/*
 * Runs the big-gift shop window: it reads the gift list from the JSON config, clones a template
 * row once per gift inside a panel, and then fills each row's texts, icon, hot badge and buy
 * button. Each row's name is set to the gift's sortid, and that string is parsed back into the
 * JSON index, the payment-ID slot and the ownership slot, so each sortid must equal its gift's
 * array position. A buy click calls SDKMgr.Pay; on success the gift's rewards and flags go to the
 * player, an event is posted, the rows are refreshed and the success window opens. SetData runs
 * again each time the window is loaded.
 */
using System;
using System.Collections.Generic;
using LitJson;
using ObreFen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBigGift : UIBase
{
    /// <summary>
    /// Gift array from the config; its Count sets how many rows are cloned and how wide the panel
    /// is.
    /// </summary>
    private JsonData m_JsonBigGiftInfo;
    private List<GameObject> m_BigGiftListItem = new List<GameObject>();

    /// <summary>
    /// Template row under PanelMove; each clone is reparented beside it, so clones share its parent
    /// and local y and z.
    /// </summary>
    private GameObject m_nItem;
    private int m_BigGiftCount;
    /// <summary>
    /// Gift index of the latest buy click; the payment callback reads this field when it sets the
    /// ownership flag.
    /// </summary>
    private int m_nIndex;
    private RectTransform m_PanelMoveRectTransform;

    /// <summary>
    /// Order matters: InitUI needs the template, count and JSON from InitData, and SetData fills
    /// the rows that InitUI creates.
    /// </summary>
    void Start()
    {
        InitData();
        InitUI();
        SetData();
    }

    void InitData()
    {
        m_JsonBigGiftInfo = Singleton<JsonConfigManager>.Instance.bigGiftInfo();

        m_nItem = transform.Find("ImageBg/MaskImage/PanelMove/Item").gameObject;

        m_PanelMoveRectTransform = gameObject.transform.Find("ImageBg/MaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
        m_BigGiftCount = m_JsonBigGiftInfo.Count;
        // Each row takes 370 units, so the panel is 370 times the gift count wide; for 7 gifts
        // that is 2590.
        m_PanelMoveRectTransform.sizeDelta = new Vector2(370 * m_BigGiftCount, m_PanelMoveRectTransform.sizeDelta.y);
        // Shifts the panel by (count - 3) * 185: for 7 gifts x = 740, so with a centred panel
        // items 0, 1 and 2 land at -370, 0 and 370 in the parent's space.
        m_PanelMoveRectTransform.localPosition = new Vector3((m_BigGiftCount - 3) * 0.5f * 370, m_PanelMoveRectTransform.localPosition.y, m_PanelMoveRectTransform.localPosition.z);
    }

    void InitUI()
    {
        for (int i = 0; i < m_BigGiftCount; i++)
        {
            GameObject item = GameObject.Instantiate(m_nItem);
            // The sortid becomes the row's name and is the only link from a row back to its gift.
            item.name = m_JsonBigGiftInfo[i]["sortid"].ToString();
            item.transform.SetParent(m_nItem.transform.parent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);

            m_BigGiftListItem.Add(item);
            // Rows are spaced 370 apart and centred on the panel: for 7 gifts, item 0 sits at
            // -1110 and item 6 at 1110.
            item.transform.localPosition = new Vector3(-(m_BigGiftCount - 1) * 0.5f * 370 + 370 * i, m_nItem.transform.localPosition.y, m_nItem.transform.localPosition.z);

            Button btn = item.transform.Find("ButtonBuy").GetComponent<Button>();
            // The handler parses item.name at click time, so the gift index comes from the row's
            // sortid, not from the loop counter.
            btn.onClick.AddListener(delegate ()
            {
                int m_nIndex = int.Parse(item.name);
                ClickButton(item, m_nIndex);
            });

            Button btnInfo = item.transform.Find("ButtonInfo").GetComponent<Button>();
            btnInfo.onClick.AddListener(delegate ()
            {
                int m_nIndex = int.Parse(item.name);
                ClickButtonInfo(item, m_nIndex);
            });
        }
    }

    public void ClickButtonInfo(GameObject item, int click)
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_click", false, 1f);
        // Opens the gift detail window, passing this window's type and the gift index as its
        // parameters.
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIGiftInfo, GetUIType(), click);
    }

    public void ClickButton(GameObject item, int click)
    {
        // Stored so the asynchronous payment callback can write the ownership flag for this gift.
        m_nIndex = click;

        // Payment IDs by gift index; the clicked index must be 0 to 6 to pick one.
        string[] arry = { "10", "11", "12", "13", "14", "15", "16" };

        // The callback gets the paid ID and a success flag; a failed payment changes nothing.
        SDKMgr.Instance.Pay(arry[m_nIndex], (strID, bSucc) => {
            Debug.Log("BillingResult = " + bSucc);
            if (bSucc)
            {
                SingletonMono<SoundMgr>.Instance.SoundPlay("effect_buyGems", false, 1f);
                // IDs 10, 13, 14 and 15 mark the gift owned, which disables its button; IDs 11 and
                // 16 set no ownership flag, so those gifts stay buyable.
                switch (strID)
                {
                    case "10":
                        BuyAllRole();
                        Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(1, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(7, 1);
                        break;
                    case "11":
                        BuyProp();
                        break;
                    case "12":
                        BuyGold();
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(5, 1);
                        break;
                    case "13":
                        BuyGaLi();
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(3, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
                        break;
                    case "14":
                        BuyMap();
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(6, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
                        break;
                    case "15":
                        BuyAllSkid();
                        Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(0, 1);
                        Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(m_nIndex, 1);
                        break;
                    case "16":
                        BuyProp_Gold();
                        break;
                }

                // Rewards are written first, then the event is posted and SetData redraws the
                // rows, so the buy buttons reflect the new ownership before the success window
                // opens.
                NotificationCenter.Get().PostDispatchEvent(1u);

                SetData();

                Singleton<UIManager>.Instance.OpenUI(EnumUIType.UIBuySuc);
            }


        });
    }

    private void BuyAllRole()
    {
        // Unlocks every role index from 0 up to the config's role count, then calls the gold and
        // jewel setters.
        for (int i = 0; i < Singleton<JsonConfigManager>.Instance.roleInfo().Count; i++)
        {
            Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(i, 1);
        }
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(2000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(100);
    }

    private void BuyProp()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetRoleDaoDanCount(20);
        Singleton<EntityMgr>.Instance.getPlayer().SetPropDashCount(20);
        Singleton<EntityMgr>.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(20);
    }

    private void BuyGold()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetGameGoldCount(20000);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameJewelCount(500);
    }

    private void BuyGaLi()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetGameRoleLocked(3, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameMechaLocked(4, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(8, 1);
    }

    private void BuyMap()
    {
        Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(1, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(2, 1);
        Singleton<EntityMgr>.Instance.getPlayer().SetGameMapLocked(3, 1);
    }

    private void BuyAllSkid()
    {
        // Unlocks every skid index listed in the skids config.
        for (int i = 0; i < Singleton<JsonConfigManager>.Instance.skidsInfo().Count; i++)
        {
            Singleton<EntityMgr>.Instance.getPlayer().SetSkidsLocked(i, 1);
        }
    }

    /// <summary>
    /// Grants the props bundle and the gold bundle together.
    /// </summary>
    private void BuyProp_Gold()
    {
        BuyProp();
        BuyGold();
    }

    void SetData()
    {
        // If the rows have not been created yet, the list is empty and nothing is drawn.
        foreach (var item in m_BigGiftListItem)
        {
            // The row name is the sortid, used directly as the JSON index.
            int Index = int.Parse(item.name);
            item.transform.Find("Name").GetComponent<Text>().text = m_JsonBigGiftInfo[Index]["giftname"].ToString();
            item.transform.Find("OldPrice").GetComponent<Text>().text = "原价：" + m_JsonBigGiftInfo[Index]["oldprice"].ToString() + "元";
            item.transform.Find("NewPrice").GetComponent<Text>().text = "现价：" + m_JsonBigGiftInfo[Index]["newprice"].ToString() + "元";

            int ID = int.Parse(m_JsonBigGiftInfo[Index]["sortid"].ToString());
            int nHotBuy = int.Parse(m_JsonBigGiftInfo[Index]["hotbuy"].ToString());
            // Only a hotbuy value of exactly 1 shows the badge.
            bool hot = nHotBuy == 1 ? true : false;
            item.transform.Find("HotBuy").gameObject.SetActive(hot);

            string icon = m_JsonBigGiftInfo[Index]["icon"].ToString();
            Sprite newSprite = new Sprite();
            // Loads the icon by its path under Resources; the as-cast gives null when the asset is
            // not a Sprite.
            newSprite = Resources.Load(icon, newSprite.GetType()) as Sprite;
            item.transform.Find("Icon").GetComponent<Image>().sprite = newSprite;

            // Runs before InitButtonable so that ownership derived from current unlocks already
            // shows on this row's button.
            OtherInitData(Index);

            InitButtonable(item, Index);

        }
    }

    /// <summary>
    /// Marks a gift owned when the player already has everything it grants, even if it came another
    /// way; the checked items match each Buy method.
    /// </summary>
    void OtherInitData(int index)
    {
        // Gift 0 needs every role unlocked: with 5 roles in the config, all 5 must report 1 for
        // the count to reach 5.
        if (index == 0)
        {
            int nCountNum = 0;
            for (int i = 0; i < Singleton<JsonConfigManager>.Instance.roleInfo().Count; i++)
            {
                int locked = Singleton<EntityMgr>.Instance.getPlayer().GetGameRoleLocked(i);
                if (locked == 1)
                {
                    nCountNum++;
                }
            }
            if (nCountNum >= Singleton<JsonConfigManager>.Instance.roleInfo().Count)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(index, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(7, 1);
            }
        }
        else if (index == 1 || index == 2)
        {
            // Gifts 1 and 2 grant consumables and are never marked owned here; indexes above 5
            // likewise change nothing.
            return;
        }
        else if (index == 3)
        {
            // The same role, mecha and skid that BuyGaLi unlocks.
            int locked = Singleton<EntityMgr>.Instance.getPlayer().GetGameRoleLocked(3);
            int locked1 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMechaLocked(4);
            int locked2 = Singleton<EntityMgr>.Instance.getPlayer().GetSkidsLocked(8);

            if (locked == 1 && locked1 == 1 && locked2 == 1)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(index, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(3, 1);
            }
            
        }
        else if (index == 4)
        {
            // The same three maps that BuyMap unlocks.
            int nLocked1 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(1);
            int nLocked2 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(2);
            int nLocked3 = Singleton<EntityMgr>.Instance.getPlayer().GetGameMapLocked(3);
            if (nLocked1 == 1 && nLocked2 == 1 && nLocked3 == 1)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(index, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(6, 1);
            }
        }
        else if (index == 5)
        {
            int nCountNum = 0;
            // Gift 5 needs every skid in the config unlocked.
            for (int j = 0; j < Singleton<JsonConfigManager>.Instance.skidsInfo().Count; j++)
            {
                int locked = Singleton<EntityMgr>.Instance.getPlayer().GetSkidsLocked(j);
                if (locked == 1)
                {
                    nCountNum++;
                }
            }
            if (nCountNum >= Singleton<JsonConfigManager>.Instance.skidsInfo().Count)
            {
                Singleton<EntityMgr>.Instance.getPlayer().SetBigGiftLockID(index, 1);
                Singleton<EntityMgr>.Instance.getPlayer().SetRedVersionBought(0, 1);
            }
        }
    }

    void InitButtonable(GameObject item, int index)
    {
        // A value of 1 means owned: the button is disabled and relabelled, otherwise it is enabled
        // with the buy label.
        int locked = Singleton<EntityMgr>.Instance.getPlayer().GetBigGiftLockID(index);
        if (locked == 1)
        {
            item.transform.Find("ButtonBuy").GetComponent<Button>().interactable = false;
            item.transform.Find("ButtonBuy/Text").GetComponent<Text>().text = "已拥有";
            item.transform.Find("ButtonBuy/Text").GetComponent<Text>().color = new Color(0.48f, 0.23f, 0.094f, 1);
        }
        else
        {
            item.transform.Find("ButtonBuy").GetComponent<Button>().interactable = true;
            item.transform.Find("ButtonBuy/Text").GetComponent<Text>().text = "购买";
            item.transform.Find("ButtonBuy/Text").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        }
    }

    void InitCamera()
    {
        // Runs on every enable, binding the canvas to the current main camera at plane distance
        // 10.
        GameObject cameraObject = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = cameraObject.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
        InitCamera();
    }

    /// <summary>
    /// Called when the window is loaded again, so prices and ownership are redrawn each time.
    /// </summary>
    protected override void OnLoadData()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_show", false, 1f);
        SetData();
    }

    public void onCloseBtn()
    {
        SingletonMono<SoundMgr>.Instance.SoundPlay("ui_close", false, 1f);
        Singleton<UIManager>.Instance.CloseUI(EnumUIType.UIBigGift);

    }

    void onYesCallBack()
    {
        // Refreshes the rows the same way a completed purchase does.
        SetData();
        Debug.Log("onYesCallBack");
    }

    void onCancelCallBack()
    {
        Debug.Log("onCancelCallBack");
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UIBigGift;
    }
}
