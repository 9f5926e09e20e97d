/*
 * Runs a three-tab shop screen for skins, props and gold or jewel packs, built from three JSON
 * config tables and the player's saved currency and unlock state. Start looks up the UI parts,
 * loads the tables, clones one template row per config entry and wires each row's click to a
 * per-tab handler. That handler moves the highlight and fills the shared detail panel: big image,
 * title, info text, price and use button. m_ToggleType names the active tab and gates every
 * Reset*Data call, so only the visible tab redraws. onUseBtn reads the active tab and its current
 * selection to spend gold or jewels, raise prop counts or bullet levels, unlock and equip skins,
 * or start an SDK payment whose callback grants the goods. OnLoadData can open the store straight
 * on the gold tab when UIManager holds jump parameters.
 */
using ObreFen;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 商店页面
/// 
/// UIStore
/// </summary>
public class UIStore : UIBase
{
    #region 成员变量

    /// <summary>
    /// Close button; Start wires it to onCloseBtn only when it has been assigned.
    /// </summary>
    public Button _closeBtn;
    /// <summary>
    /// Shared buy/use button for all three tabs; the Set*DataInfo methods and UseSkid switch its
    /// interactable flag off while the shown skin is equipped or a bullet upgrade is at its last
    /// level.
    /// </summary>
    public Button _UseBtn;

    /// <summary>
    /// Title above the detail panel, rewritten by each Set*DataInfo and by the selected-row branch
    /// of ResetSkidsData and ResetPropsData.
    /// </summary>
    public UnityEngine.UI.Text m_TitleTxt;
    /// <summary>
    /// Frame image that ResetPropsData and ResetGoldsData show and ResetSkidsData hides.
    /// </summary>
    public UnityEngine.UI.Image m_KuangImage;
    /// <summary>
    /// 大图片对标
    /// </summary>
    public UnityEngine.GameObject m_BigImage;

    /// <summary>
    /// 简介
    /// </summary>
    public Text m_BigInfo;

    /// <summary>
    /// Local position of m_BigImage, captured in InitData before any tab redraw. It is restored
    /// whenever the skin tab's animation is switched off, so the prop, gold and reopened views
    /// start the image from the same place.
    /// </summary>
    private Vector3 m_BigImageInitPos;

    /// <summary>
    /// 钻石或者水晶
    /// </summary>
    public Image m_UseButtonImgJewel;

    /// <summary>
    /// 价格
    /// </summary>
    public Text m_Price;
    /// <summary>
    /// 使用按钮文字
    /// </summary>
    public Text m_UseTxt;

    /// <summary>
    /// 面板按钮显示文字
    /// </summary>
    public Text[] m_IconName;

    /// <summary>
    /// 时装
    /// </summary>
    public GameObject m_nAllSkinGiftObj;

    /// <summary>
    /// 金币数量显示
    /// </summary>
    private Text m_nTexGoldCount;

    /// <summary>
    /// 水晶数量显示
    /// </summary>
    private Text m_nTexJewelCount;

    /// <summary>
    /// 页面显示类型（0：皮肤；1：道具；2：金币）
    /// </summary>
    private int m_ToggleType;

    /// <summary>
    /// 皮肤按钮状态
    /// </summary>
    private Toggle m_nSkidToggle;

    /// <summary>
    /// 道具按钮状态
    /// </summary>
    private Toggle m_nPropToggle;

    /// <summary>
    /// 金币按钮状态
    /// </summary>
    private Toggle m_nGoldToggle;

    /// <summary>
    /// Map ID read from the player with GetGameMapID(0) each time OnLoadData runs.
    /// </summary>
    private int m_nCurrMap;

    //Skids
    private RectTransform m_SkidsPanelMoveRectTransform;
    /// <summary>
    /// Template skin row found in InitSkidsUI; SkidsShowItemList clones it once per skin entry and
    /// parents each clone beside it.
    /// </summary>
    private GameObject mSkidsItem;

    /// <summary>
    /// Marker that SkidsClickButton and ResetSkidsData move to the world y of the selected skin
    /// row, keeping its x and z.
    /// </summary>
    public Image m_LeftSkidsImage;

    /// <summary>
    /// Number of entries in the skin table, copied in InitSkidsData; it sets how many rows are
    /// built and the scroll panel's height.
    /// </summary>
    private int m_SkidsCount;
    /// <summary>
    /// Index of the skin row that is highlighted and shown in the detail panel; it can differ from
    /// the equipped skin while the player browses.
    /// </summary>
    private int m_CurrSkidSelect;
    /// <summary>
    /// Index of the equipped skin, read back from the player in ResetSkidsData and set by UseSkid;
    /// when it equals m_CurrSkidSelect the button shows the in-use state instead of buy or use.
    /// </summary>
    private int m_CurrSkidSelected;

    /// <summary>
    /// 皮肤购买数据
    /// </summary>
    private JsonData m_JsonSkidsInfo;

    /// <summary>
    /// 皮肤列表
    /// </summary>
    private List<GameObject> m_SkidsListItem;

    #region Props

    //Props
    private RectTransform m_PropsPanelMoveRectTransform;
    /// <summary>
    /// Template prop row found in InitPorpUI and cloned per prop entry by PropsShowItemList.
    /// </summary>
    private GameObject mPropsItem;

    /// <summary>
    /// Marker moved to the world y of the selected prop row.
    /// </summary>
    public Image m_LeftPropsImage;

    /// <summary>
    /// Title object found in InitPorpUI under the same Props parent as the prop rows.
    /// </summary>
    private GameObject mAddSpeedPropsTitleItem1;

    /// <summary>
    /// Number of entries in the prop table, copied in InitPorpsData.
    /// </summary>
    private int m_PropsCount;
    /// <summary>
    /// Index of the selected prop row; the branches of onUseBtn treat rows 0 to 2 as counted items
    /// and rows 3 to 5 as bullet upgrades.
    /// </summary>
    private int m_CurrPropSelect;

    /// <summary>
    /// 道具购买数据
    /// </summary>
    private JsonData m_JsonPropsInfo;

    /// <summary>
    /// 道具的数据
    /// </summary>
    private List<GameObject> m_PropsListItem;

    #endregion

    #region Golds

    //Golds
    private RectTransform m_GoldsPanelMoveRectTransform;
    /// <summary>
    /// Template gold row found in InitGoldUI and cloned per entry by GoldsShowItemList.
    /// </summary>
    private GameObject mGoldsItem;

    /// <summary>
    /// Marker moved to the world y of the selected gold row.
    /// </summary>
    public Image m_LeftGoldsImage;

    /// <summary>
    /// Number of entries in the gold table; PropResetPos and SkinResetPos also refresh it when they
    /// reload the table.
    /// </summary>
    private int m_GoldsCount;
    /// <summary>
    /// Index of the selected gold row; PropResetPos can set it by matching the gold table's type
    /// column against m_nGetCount.
    /// </summary>
    private int m_CurrGoldSelect;

    /// <summary>
    /// 金币购买数据
    /// </summary>
    private JsonData m_JsonGoldsInfo;

    /// <summary>
    /// 金币列表
    /// </summary>
    private List<GameObject> m_GoldsListItem;

    #endregion

    /// <summary>
    /// 跳转金币商店的BOX类型0（无），1（金币不足），2（水晶不足）
    /// </summary>
    private int m_nGetBoxID;

    /// <summary>
    /// 所购物品的类型
    /// </summary>
    private int m_nGetCount;

    /// <summary>
    /// Set from GameModel.Instance on each OnLoadData.
    /// </summary>
    private GameModel _gameModel;

    #endregion

    #region 继承

    // Use this for initialization
    void Start()
    {
        // InitUI must run first: InitData ends in initGoldJewelData, which writes to the currency
        // texts that InitGoldJewelUI looks up, and the list builders below clone the templates
        // InitUI finds into the lists InitData creates.
        InitUI();
        InitData();

        // Each builder ends with its Reset*Data call; with m_ToggleType still at its default 0
        // only the skin list is drawn here, and the prop and gold resets return at once until
        // their tab is chosen.
        SkidsShowItemList();
        PropsShowItemList();
        GoldsShowItemList();

        // The listener is added only when the button reference is set in the inspector.
        if (null != this._closeBtn)
        {
            this._closeBtn.onClick.AddListener(onCloseBtn);
        }
    }

    public void onBigGiftBtn()
    {
        // Opens the big gift screen through UIManager; no store state changes.
        UIManager.Instance.OpenUI(EnumUIType.UIBigGift);
    }

    //初始化摄像机
    void InitCamera()
    {
        // Binds the canvas to the main camera and sets its plane distance to 10, which Unity uses
        // when the canvas renders in Screen Space - Camera mode.
        GameObject mainCamera = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = mainCamera.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    void OnEnable()
    {
        // Runs on every enable, so the camera is rebound and both listeners are added each time;
        // onCloseBtn removes the 2u listener and OnRelease removes the ReSetGoldEvent one.
        InitCamera();
        NotificationCenter.Get().AddEventListener(2u, NotificationTaskInfo);
        NotificationCenter.Get().AddEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
    }

    #endregion

    #region 重写父类

    protected override void OnLoadData()
    {
        // Plays the opening sound before any data is refreshed.
        SoundMgr.Instance.SoundPlay("ui_show", false);

        m_nCurrMap = EntityMgr.Instance.getPlayer().GetGameMapID(0);

        // The skin redraw and gift check run on every open; the redraw has no effect unless the
        // skin tab is the current one.
        ResetSkidsData();
        AllSkidGiftHide();

        // An empty parameter list means a plain open: the jump fields and the prop and gold
        // selections go back to 0 before those tabs are redrawn.
        if (GetCallFunUI().Count == 0) //正常打开
        {
            m_nGetBoxID = 0;
            m_nGetCount = 0;
            m_CurrPropSelect = 0;
            ResetPropsData();
            m_CurrGoldSelect = 0;
            ResetGoldsData();
        }
        else
        {
            // A jump open reads parameters 1 to 3 as item type, box ID and the value matched
            // against the gold table's type column; index 0 is not read here. Only item type 0
            // calls PropResetPos, which itself needs a box ID above 0 to switch tabs.
            int nType = int.Parse(GetCallFunUI()[1]); //道具类型
            m_nGetBoxID = int.Parse(GetCallFunUI()[2]);
            m_nGetCount = int.Parse(GetCallFunUI()[3]);

            //跳到金币商店
            if (nType == 0)
                PropResetPos();
        }
        // Called once all three parameters have been parsed into fields, so nothing below needs
        // the list.
        UIManager.Instance.ClearParams();

        // Looks up the currency texts again and redraws them, so balances changed while the store
        // was closed appear at once.
        InitGoldJewelUI();

        // Cached here; when slot 5 of the player's switch array is 1 and red version 5 is not yet
        // bought, the coroutine below opens the red version screen.
        _gameModel = GameModel.Instance;

        //皮肤全开，展示开启礼包
        if (EntityMgr.Instance.getPlayer().m_nSwitchType[5] == 1 && EntityMgr.Instance.getPlayer().GetRedVersionBought(5) == 0)
            StartCoroutine(ShowUIRedVersion());
    }

    IEnumerator ShowUIRedVersion()
    {
        // Waits 0.1 seconds before opening UIRedVersion with parameter 5, so it opens after this
        // screen has finished loading.
        yield return new WaitForSeconds(0.1f);
        UIManager.Instance.OpenUI(EnumUIType.UIRedVersion, new System.Object[] { 5 });
    }

    protected override void OnRelease()
    {
        // Removes only the currency listener added in OnEnable; the 2u listener is removed in
        // onCloseBtn.
        NotificationCenter.Get().RemoveEventListener(EVENTID.ReSetGoldEvent, ReSetGoldJewel);
    }
    #endregion

    /// <summary>
    /// 货币显示改变，刷新皮肤信息
    /// </summary>
    public void ReSetGoldJewel(Notification e)
    {
        // Called on ReSetGoldEvent: redraws both balances, then the skin tab, whose buy state can
        // depend on the new totals; the skin redraw returns early on other tabs.
        initGoldJewelData();

        ResetSkidsData();
    }

    /// <summary>
    /// 回到第一页时要做的数据变换
    /// </summary>
    void SkinResetPos()
    {
        // Selects the first gold row whose type column equals m_nGetCount; when no row matches,
        // m_CurrGoldSelect keeps its previous value. It then marks the skin tab active and sets
        // all three toggles to match.
        m_JsonGoldsInfo = JsonConfigManager.Instance.goldsInfo();
        m_GoldsCount = m_JsonGoldsInfo.Count;

        //根据跳转页面类型选中金币或水晶的某一项目

        for (int i = 0; i < m_GoldsCount; i++)
        {
            string idx = m_JsonGoldsInfo[i]["type"].ToString();
            int n = int.Parse(idx);
            //显示水晶
            if (m_nGetCount == n)
            {
                m_CurrGoldSelect = i;
                break;
            }
        }
        ResetSkidsData();
        m_ToggleType = 0;
        m_nSkidToggle.isOn = true;
        m_nPropToggle.isOn = false;
        m_nGoldToggle.isOn = false;
    }

    /// <summary>
    /// 跳到金币页时要做的数据变换
    /// </summary>
    void PropResetPos()
    {
        // Acts only when a box ID above 0 has been set, either by OnLoadData from jump parameters
        // or by InToGoldStore and InToJewelStore. Example: m_nGetCount 2 against rows whose type
        // column reads 0, 1, 2 selects row 2.
        if (m_nGetBoxID > 0)
        {
            m_JsonGoldsInfo = JsonConfigManager.Instance.goldsInfo();
            m_GoldsCount = m_JsonGoldsInfo.Count;

            //根据跳转页面类型选中金币或水晶的某一项目

            for (int i = 0; i < m_GoldsCount; i++)
            {
                string idx = m_JsonGoldsInfo[i]["type"].ToString();
                int n = int.Parse(idx);
                //显示水晶
                if (m_nGetCount == n)
                {
                    m_CurrGoldSelect = i;
                    break;
                }
            }
            // The tab type has to be 2 before ResetGoldsData, which returns early otherwise;
            // because it is already 2 when the gold toggle turns on, OnValueChanged's guard skips
            // a second redraw and click sound.
            m_ToggleType = 2;
            ResetGoldsData();
            m_nSkidToggle.isOn = false;
            m_nPropToggle.isOn = false;
            m_nGoldToggle.isOn = true;
        }
    }

    IEnumerator UIScale()
    {
        // Waits 0.02 seconds, then finds ImageBg anywhere in the scene with GameObject.Find and
        // adds a ScaleIn component to it.
        yield return new WaitForSeconds(0.02f);
        GameObject obj = GameObject.Find("ImageBg");
        obj.AddComponent(typeof(ScaleIn));
    }

    /// <summary>
    /// 点击了返回按钮
    /// </summary>
    void onCloseBtn()
    {
        // Posts ReSetGoldEvent so other screens listening for it can redraw balances after
        // purchases made here.
        SoundMgr.Instance.SoundPlay("ui_close", false);

        //通知主界面刷新货币显示
        NotificationCenter.Get().PostDispatchEvent(EVENTID.ReSetGoldEvent);

        // Only the 2u listener is removed here; the ReSetGoldEvent listener stays until OnRelease.
        NotificationCenter.Get().RemoveEventListener(2u, NotificationTaskInfo);

        // Redraws the active tab before closing; for skins this moves the selection back to the
        // equipped skin.
        if (m_ToggleType == 0)
        {
            ResetSkidsData();
        }
        else if (m_ToggleType == 1)
        {
            ResetPropsData();
        }
        else if (m_ToggleType == 2)
        {
            ResetGoldsData();
        }
        // Puts the big image back at its captured position and stops its animation, which
        // ResetSkidsData switches on.
        m_BigImage.transform.localPosition = m_BigImageInitPos;
        m_BigImage.GetComponent<Animation>().enabled = false;
        UIManager.Instance.CloseUI(EnumUIType.UIStore);
    }

    /// <summary>
    /// 全皮肤礼包等页面
    /// </summary>
    public void AllSkinGiftButton()
    {
        // Opens the gift info screen, passing this store's UI type and 5, the same gift index that
        // AllSkidGiftHide checks.
        UIManager.Instance.OpenUI(EnumUIType.UIGiftInfo, new System.Object[] { GetUIType(), 5 });
    }

    /// <summary>
    /// 全皮肤礼包等页面
    /// </summary>
    void AllSkidGiftHide()
    {
        //解锁数量
        int nUnLockCount = 0;
        // Counts unlocked skins over the whole skin table; once every skin is unlocked, big gift 5
        // is marked unlocked. With an empty table the count is 0, so 0 >= 0 also marks it.
        int count = JsonConfigManager.Instance.skidsInfo().Count;
        for (int i = 0; i < count; i++)
        {
            int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(i, 0);
            if (nLocked == 1) //解锁
                nUnLockCount++;
        }
        if (nUnLockCount >= count)
        {
            EntityMgr.Instance.getPlayer().SetBigGiftLockID(5, 1);
        }
        // The gift panel is hidden only when the player's flag for gift 5 reads 1, whether set
        // just now or earlier.
        int nGiftLock = EntityMgr.Instance.getPlayer().GetBigGiftLockID(5, 0);
        if (nGiftLock == 1)
            m_nAllSkinGiftObj.SetActive(false);
        else
            m_nAllSkinGiftObj.SetActive(true);
    }

    /// <summary>
    /// 所有皮肤解锁之后对应逻辑
    /// </summary>
    void OtherInitData()
    {
        // Same unlock count as AllSkidGiftHide; when every skin is unlocked it marks gift 5
        // unlocked and red version 0 bought, but leaves the gift panel's visibility alone.
        int m_Locked = 0;
        int count = JsonConfigManager.Instance.skidsInfo().Count;
        for (int i = 0; i < count; i++)
        {
            int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(i, 0);
            //1：解锁；0：未解锁
            if (nLocked == 1)
                m_Locked += 1;
        }
        if (m_Locked >= count)
        {
            EntityMgr.Instance.getPlayer().SetBigGiftLockID(5, 1);
            EntityMgr.Instance.getPlayer().SetRedVersionBought(0, 1);
        }
    }

    /// <summary>
    /// 皮肤购买或使用
    /// </summary>
    public void onUseBtn()
    {
        // Acts on the active tab and its current selection. Each purchase compares the balance
        // with >=, so a balance equal to the price is enough: 500 gold buys a 500-gold item and
        // leaves 0.
        SoundMgr.Instance.SoundPlay("ui_click", false);

        if (m_ToggleType == 0)
        {
            // An unlocked skin is simply equipped; only a locked one goes through the price check
            // below.
            int m_Locked = EntityMgr.Instance.getPlayer().GetSkidsLocked(m_CurrSkidSelect, 0);
            //1：解锁；0：未解锁
            if (m_Locked == 1)
            {
                UseSkid(m_CurrSkidSelect);
            }
            else
            {
                // Price and buytype come from the selected skin's row in the skin table; buytype
                // values other than 0, 1 or 2 do nothing.
                string strPrice = m_JsonSkidsInfo[m_CurrSkidSelect]["price"].ToString();
                int nPrice = int.Parse(strPrice);

                int nGoldCount = EntityMgr.Instance.getPlayer().m_nGameGoldCount;
                int nJewelCount = EntityMgr.Instance.getPlayer().m_nGameJewelCount;

                //购买类型（0：金币；1：蓝水晶；2：现金）
                int nSkidBuyType = int.Parse(m_JsonSkidsInfo[m_CurrSkidSelect]["buytype"].ToString());
                switch (nSkidBuyType)
                {
                    case 0: //金币 
                        if (nGoldCount >= nPrice)
                        {
                            // The balance changes before the skin is unlocked and equipped, then
                            // the counters are redrawn. The price is passed negated here, while
                            // grants elsewhere pass positive amounts.
                            EntityMgr.Instance.getPlayer().SetGameGoldCount(-nPrice);
                            initGoldJewelData();
                            EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                            UseSkid(m_CurrSkidSelect);
                            UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                            SoundMgr.Instance.SoundPlay("effect_buyGems", false);
                        }
                        else
                        {
                            // A shortfall opens UIWindow with this store's type and code 2; the
                            // jewel branch passes 3 instead, and nothing is deducted in either
                            // case.
                            UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                        }
                        break;

                    case 1: //蓝水晶
                        if (nJewelCount >= nPrice)
                        {
                            EntityMgr.Instance.getPlayer().SetGameJewelCount(-nPrice);
                            initGoldJewelData();
                            EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                            UseSkid(m_CurrSkidSelect);
                            UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                            SoundMgr.Instance.SoundPlay("effect_buyGems", false);
                        }
                        else
                        {
                            UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                        }
                        break;

                    case 2: //现金
                        {
                            // The product ID is picked by m_CurrSkidSelect - 7, so selection 7
                            // gives "17" and selection 9 gives "18". The callback unlocks, equips
                            // and confirms only for those two IDs; a failed result changes
                            // nothing.
                            string[] tPid = new string[] { "17", "NA", "18" };

                            // m_CurrSkidSelect is read again inside the callback, so the skin
                            // unlocked is whichever one is selected when the payment reports back.
                            SDKMgr.Instance.Pay(tPid[m_CurrSkidSelect - 7], (strID, bSucc) =>
                            {
                                Debug.Log("BillingResult = " + bSucc);
                                if (bSucc)
                                {
                                    SoundMgr.Instance.SoundPlay("effect_buyGems", false);
                                    switch (strID)
                                    {
                                        case "17":
                                            EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                                            UseSkid(m_CurrSkidSelect);
                                            UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                            break;
                                        case "18":
                                            EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                                            UseSkid(m_CurrSkidSelect);
                                            UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            });
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        else if (m_ToggleType == 1) //道具
        {
            // needmoney and buycount hold '|'-separated lists. Counted props read only their first
            // entry, and upgrades read the entry after the current level. buytype 0 pays in gold
            // and 1 in jewels; any other value does nothing.
            string strNeed = m_JsonPropsInfo[m_CurrPropSelect]["needmoney"].ToString();
            string strPropCount = m_JsonPropsInfo[m_CurrPropSelect]["buycount"].ToString();

            string[] arrNeedPropsCount = strNeed.Split('|');
            string[] arrBuyPropsCount = strPropCount.Split('|');
            //0：金币，1：蓝水晶
            int nBuyType = int.Parse(m_JsonPropsInfo[m_CurrPropSelect]["buytype"].ToString());

            int nGoldCount = EntityMgr.Instance.getPlayer().m_nGameGoldCount;

            int nJewelCount = EntityMgr.Instance.getPlayer().m_nGameJewelCount;
            //道具类型（0：到弹；1：加速；2：火力元珠）
            if (m_CurrPropSelect == 0)
            {
                int nNeed = int.Parse(arrNeedPropsCount[0]);
                int nBuyCount = int.Parse(arrBuyPropsCount[0]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        // Order is confirmation window, deduction, grant, then redraw of the
                        // balances and the prop panel, so the panel's "str1" count reflects the
                        // new total.
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleDaoDanCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleDaoDanCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
            else if (m_CurrPropSelect == 1)
            {
                // Same flow as row 0, but the quantity goes to the player's dash count.
                int nNeed = int.Parse(arrNeedPropsCount[0]);
                int nBuyCount = int.Parse(arrBuyPropsCount[0]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetPropDashCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetPropDashCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
            else if (m_CurrPropSelect == 2)
            {
                // Same flow again, with the quantity going to the HuoLiYuanZhu count.
                int nNeed = int.Parse(arrNeedPropsCount[0]);
                int nBuyCount = int.Parse(arrBuyPropsCount[0]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 2, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleHuoLiYuanZhuCount(nBuyCount);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
            else if (m_CurrPropSelect == 3)
            {
                // Rows 3 to 5 are upgrades for bullet slots 0, 1 and 2. The price is the needmoney
                // entry after the current level, so level 1 with needmoney "100|200|400|800" costs
                // 400. SetRoleBulletLevel is then called with 1 for that slot.
                int nLevel = EntityMgr.Instance.getPlayer().GetRoleBulletLevel(0, 0);
                int nNeed = int.Parse(arrNeedPropsCount[nLevel + 1]);
                int nBuyCount = int.Parse(arrNeedPropsCount[nLevel + 1]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(0, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(0, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
            else if (m_CurrPropSelect == 4)
            {
                // Same upgrade flow for bullet slot 1.
                int nLevel = EntityMgr.Instance.getPlayer().GetRoleBulletLevel(1, 0);
                int nNeed = int.Parse(arrNeedPropsCount[nLevel + 1]);
                int nBuyCount = int.Parse(arrNeedPropsCount[nLevel + 1]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(1, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(1, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
            else if (m_CurrPropSelect == 5)
            {
                // Same upgrade flow for bullet slot 2.
                int nLevel = EntityMgr.Instance.getPlayer().GetRoleBulletLevel(2, 0);
                int nNeed = int.Parse(arrNeedPropsCount[nLevel + 1]);
                int nBuyCount = int.Parse(arrNeedPropsCount[nLevel + 1]);
                if (nBuyType == 0)
                {
                    if (nGoldCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameGoldCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(2, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 2, 0 });
                    }
                }
                else if (nBuyType == 1)
                {
                    if (nJewelCount >= nNeed)
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 3, nBuyCount });
                        EntityMgr.Instance.getPlayer().SetGameJewelCount(-nNeed);
                        EntityMgr.Instance.getPlayer().SetRoleBulletLevel(2, 1);
                        initGoldJewelData();
                        ResetPropsData();
                        UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    }
                    else
                    {
                        UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                    }
                }
            }
        }
        else if (m_ToggleType == 2)//金币
        {
            // All four columns of the selected gold row are parsed up front; buytype 1 trades
            // jewels and 2 goes through the SDK, while any other value does nothing.
            string strBuyType = m_JsonGoldsInfo[m_CurrGoldSelect]["buytype"].ToString();
            string strType = m_JsonGoldsInfo[m_CurrGoldSelect]["type"].ToString();
            string strPrice = m_JsonGoldsInfo[m_CurrGoldSelect]["price"].ToString();
            string strBuyCount = m_JsonGoldsInfo[m_CurrGoldSelect]["buycount"].ToString();

            int nBuyType = int.Parse(strBuyType);
            int nType = int.Parse(strType);
            int nPrice = int.Parse(strPrice);
            int nBuyCount = int.Parse(strBuyCount);

            int nJewelCount = EntityMgr.Instance.getPlayer().m_nGameJewelCount;
            int nGoldCount = EntityMgr.Instance.getPlayer().m_nGameGoldCount;

            //购买类型：1：蓝水晶，2：红钱购买
            if (nBuyType == 1)
            {
                // Converts jewels to gold: the price is taken in jewels and buycount is added as
                // gold. With price 10 and buycount 1000, 10 jewels become 1000 gold.
                if (nJewelCount >= nPrice)
                {
                    UIManager.Instance.OpenUI(EnumUIType.UIBuySuc, new System.Object[] { GetUIType(), 0, nBuyCount });
                    EntityMgr.Instance.getPlayer().SetGameJewelCount(-nPrice);
                    EntityMgr.Instance.getPlayer().SetGameGoldCount(nBuyCount);

                    initGoldJewelData();

                    UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                    SoundMgr.Instance.SoundPlay("effect_buyDiamonds", false);
                }
                else
                {
                    UIManager.Instance.OpenUI(EnumUIType.UIWindow, new System.Object[] { GetUIType(), 3, 0 });
                }
            }
            else if (nBuyType == 2)
            {
                // The SDK product ID is the row index as text, so row 3 sends "3". On success, IDs
                // "0" to "2" add fixed jewel amounts and "3" to "5" add fixed gold amounts, each
                // followed by a balance redraw and the confirmation window.
                string[] tPid = new string[] { "0", "1", "2", "3", "4", "5" };

                SDKMgr.Instance.Pay(tPid[m_CurrGoldSelect], (strID, bSucc) =>
                {
                    Debug.Log("BillingResult = " + bSucc);
                    if (bSucc)
                    {
                        SoundMgr.Instance.SoundPlay("effect_buyDiamonds", false);

                        switch (strID)
                        {
                            case "0":
                                EntityMgr.Instance.getPlayer().SetGameJewelCount(30);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            case "1":
                                EntityMgr.Instance.getPlayer().SetGameJewelCount(200);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            case "2":
                                EntityMgr.Instance.getPlayer().SetGameJewelCount(600);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            case "3":
                                EntityMgr.Instance.getPlayer().SetGameGoldCount(2500);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            case "4":
                                EntityMgr.Instance.getPlayer().SetGameGoldCount(5500);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            case "5":
                                EntityMgr.Instance.getPlayer().SetGameGoldCount(20000);
                                initGoldJewelData();
                                UIManager.Instance.OpenUI(EnumUIType.UIBuySuc);
                                break;
                            default:
                                break;
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Handles a payment result by product ID with the same jewel and gold grants as the gold-tab
    /// callback and the same unlock-and-equip for "17" and "18". It redraws counters only for the
    /// currency IDs and opens no confirmation window.
    /// </summary>
    void BillingCall(string strID, bool bSucc)
    {
        Debug.Log("BillingResult = " + bSucc);

        if (bSucc)
        {
            SoundMgr.Instance.SoundPlay("effect_buyDiamonds", false);

            switch (strID)
            {
                case "0":
                    EntityMgr.Instance.getPlayer().SetGameJewelCount(30);

                    initGoldJewelData();
                    break;
                case "1":
                    EntityMgr.Instance.getPlayer().SetGameJewelCount(200);

                    initGoldJewelData();
                    break;
                case "2":
                    EntityMgr.Instance.getPlayer().SetGameJewelCount(600);

                    initGoldJewelData();
                    break;
                case "3":
                    EntityMgr.Instance.getPlayer().SetGameGoldCount(2500);

                    initGoldJewelData();
                    break;
                case "4":
                    EntityMgr.Instance.getPlayer().SetGameGoldCount(5500);

                    initGoldJewelData();
                    break;
                case "5":
                    EntityMgr.Instance.getPlayer().SetGameGoldCount(20000);

                    initGoldJewelData();
                    break;
                case "17":
                    EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                    UseSkid(m_CurrSkidSelect);
                    break;
                case "18":
                    EntityMgr.Instance.getPlayer().SetSkidsLocked(m_CurrSkidSelect, 1);
                    UseSkid(m_CurrSkidSelect);
                    break;
                default:
                    break;
            }
        }
    }

    void NotificationTaskInfo(Notification e)
    {

    }

    /// <summary>
    /// 使用皮肤
    /// </summary>
    private void UseSkid(int id)
    {
        // Records the equipped index both locally and on the player, then shows the button in its
        // disabled in-use state with icon and price hidden.
        m_CurrSkidSelected = id;
        EntityMgr.Instance.getPlayer().SetUsedSkidID(id);
        _UseBtn.interactable = false;
        m_UseButtonImgJewel.gameObject.SetActive(false);
        m_Price.gameObject.SetActive(false);
        m_UseTxt.text = "使用中";
        m_UseTxt.color = new Color(0.48f, 0.23f, 0.094f, 1f);

        // Row names are their indices, so each row is compared with the new equipped index to pick
        // its background and badge.
        foreach (GameObject item in m_SkidsListItem)
        {
            int idx = int.Parse(item.name);
            Image mItemSprite = item.GetComponent<Image>();
            // The equipped row gets the first background, the in-use badge and a white name.
            if (idx == m_CurrSkidSelected)
            {
                Sprite mItemSpriteImg = new Sprite();
                mItemSpriteImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", mItemSpriteImg.GetType()) as Sprite;
                mItemSprite.GetComponent<Image>().sprite = mItemSpriteImg;
                item.transform.Find("Img_show").GetComponent<Image>().sprite = Resources.Load("Textures/Shop/shop_shiyongzhong_icon", typeof(Sprite)) as Sprite;
                item.transform.Find("Img_show").gameObject.SetActive(true);
                item.transform.Find("Txt_name").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                // Other rows keep their name colour; unlocked rows get the first background with
                // the badge hidden, locked rows the second background with the lock badge.
                int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(idx, 0);
                Sprite mItemSpriteImg = new Sprite();
                if (nLocked == 1)
                {
                    item.transform.Find("Img_show").gameObject.SetActive(false);
                    mItemSpriteImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", mItemSpriteImg.GetType()) as Sprite;
                }
                else
                {
                    item.transform.Find("Img_show").GetComponent<Image>().sprite = Resources.Load("Textures/Shop/shop_weijiesuo_icon", typeof(Sprite)) as Sprite;
                    item.transform.Find("Img_show").gameObject.SetActive(true);

                    mItemSpriteImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", mItemSpriteImg.GetType()) as Sprite;
                }
                mItemSprite.GetComponent<Image>().sprite = mItemSpriteImg;
            }
        }
    }

    public override EnumUIType GetUIType()
    {
        // Passed as the first parameter of every window opened from this screen.
        return EnumUIType.UIStore;
    }

    #region 初始化
    /// <summary>
    /// 初始化金币和钻石的显示
    /// </summary>
    public void initGoldJewelData()
    {
        // Needs m_nTexGoldCount and m_nTexJewelCount from InitGoldJewelUI; it is called after
        // every balance change.
        m_nTexGoldCount.text = EntityMgr.Instance.getPlayer().m_nGameGoldCount.ToString();
        m_nTexJewelCount.text = EntityMgr.Instance.getPlayer().m_nGameJewelCount.ToString();
    }

    /// <summary>
    /// 初始化界面数据
    /// </summary>
    private void InitData()
    {
        // Paths of the three tab toggles; the last segment of each (Skid, Prop, Gold) is the
        // object name that OnValueChanged checks.
        List<string> tNameList = new List<string>();
        tNameList.Add("ImageBg/Left/GoodsIcon/Skid");
        tNameList.Add("ImageBg/Left/GoodsIcon/Prop");
        tNameList.Add("ImageBg/Left/GoodsIcon/Gold");

        m_nSkidToggle = gameObject.transform.Find("ImageBg/Left/GoodsIcon/Skid").gameObject.GetComponent<Toggle>();

        m_nPropToggle = gameObject.transform.Find("ImageBg/Left/GoodsIcon/Prop").gameObject.GetComponent<Toggle>();
        m_nGoldToggle = gameObject.transform.Find("ImageBg/Left/GoodsIcon/Gold").gameObject.GetComponent<Toggle>();

        // Captured before any tab redraw moves or animates the image, so it is the layout's own
        // starting position.
        m_BigImageInitPos = m_BigImage.transform.localPosition;
        foreach (string strPath in tNameList)
        {
            // GameObject.Find searches the whole scene by this path instead of only this object's
            // children.
            GameObject btnObj = GameObject.Find(strPath);
            Debug.Log(btnObj);

            //使用唯一区分业务点
            var btn = btnObj.GetComponent<Toggle>();

            // Each listener passes its own toggle object, declared inside the loop, so
            // OnValueChanged can tell the tabs apart by name.
            btn.onValueChanged.AddListener((isOn) =>
            {
                OnValueChanged(isOn, btnObj);
            });
        }

        // Tables are loaded and the row lists created here, before the list builders in Start fill
        // those lists.
        InitSkidsData();
        InitPorpsData();
        InitGoldsData();

        initGoldJewelData();
    }

    private void InitSkidsData()
    {
        //数据元
        m_JsonSkidsInfo = JsonConfigManager.Instance.skidsInfo();
        // Count of skin entries; every skin index used elsewhere is expected to be below it.
        m_SkidsCount = m_JsonSkidsInfo.Count;
        m_SkidsListItem = new List<GameObject>();
    }
    private void InitPorpsData()
    {
        //数据元
        m_JsonPropsInfo = JsonConfigManager.Instance.porpsInfo();
        // Count of prop entries from the prop table.
        m_PropsCount = m_JsonPropsInfo.Count;
        m_PropsListItem = new List<GameObject>();
    }
    private void InitGoldsData()
    {
        //数据元
        m_JsonGoldsInfo = JsonConfigManager.Instance.goldsInfo();
        // Count of gold entries from the gold table.
        m_GoldsCount = m_JsonGoldsInfo.Count;
        m_GoldsListItem = new List<GameObject>();
    }

    /// <summary>
    /// 当ison状态发生改变时调用
    /// </summary>
    public void OnValueChanged(bool ison, GameObject sender)
    {
        // Only an on transition is handled, so the off event from the previous toggle falls
        // through. The m_ToggleType check skips a redraw when the tab is already current. The type
        // is stored before the Reset call because each Reset*Data returns unless its own tab is
        // current.
        if (ison && sender.name == "Skid")
        {
            if (m_ToggleType != 0)
            {
                m_ToggleType = 0;
                Debug.Log("开" + (m_ToggleType + 1));
                ResetSkidsData();
                SoundMgr.Instance.SoundPlay("ui_click", false);
            }
        }
        else if (ison && sender.name == "Prop")
        {
            if (m_ToggleType != 1)
            {
                m_ToggleType = 1;
                Debug.Log("开" + (m_ToggleType + 1));
                ResetPropsData();
                SoundMgr.Instance.SoundPlay("ui_click", false);
            }
        }
        else if (ison && sender.name == "Gold")
        {
            if (m_ToggleType != 2)
            {
                m_ToggleType = 2;
                Debug.Log("开" + (m_ToggleType + 1));
                ResetGoldsData();
                SoundMgr.Instance.SoundPlay("ui_click", false);
            }
        }
    }

    private void InitUI()
    {
        // Finds the currency texts first so the later balance redraws have targets, then the
        // per-tab list parts.
        InitGoldJewelUI();
        //Skids UI
        InitSkidsUI();
        //Porps UI
        InitPorpUI();
        //Gold UI
        InitGoldUI();
    }

    /// <summary>
    /// 初始化金币和水晶的显示
    /// </summary>
    private void InitGoldJewelUI()
    {
        // Both paths sit under ImageBg/Top; the lookup runs again on each OnLoadData through this
        // method.
        m_nTexGoldCount = gameObject.transform.Find("ImageBg/Top/TitalImage/AddGold/TextCount").gameObject.GetComponent<Text>();
        m_nTexJewelCount = gameObject.transform.Find("ImageBg/Top/TitalImage/AddJewel/TextCount").gameObject.GetComponent<Text>();

        initGoldJewelData();
    }

    /// <summary>
    /// 皮肤UI
    /// </summary>
    private void InitSkidsUI()
    {
        // The PanelMove transform is resized and moved by ResetSkidsData to scroll the skin list.
        m_SkidsPanelMoveRectTransform = gameObject.transform.Find("ImageBg/Left/Goods/SkidsMaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
        mSkidsItem = gameObject.transform.Find("ImageBg/Left/Goods/SkidsMaskImage/PanelMove/Skids/Item").gameObject;
    }
    /// <summary>
    /// 道具UI
    /// </summary>
    private void InitPorpUI()
    {
        // Scroll panel, title and template row for props, all under PropsMaskImage.
        m_PropsPanelMoveRectTransform = gameObject.transform.Find("ImageBg/Left/Goods/PropsMaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
        mAddSpeedPropsTitleItem1 = gameObject.transform.Find("ImageBg/Left/Goods/PropsMaskImage/PanelMove/Props/Txt_Title1").gameObject;
        mPropsItem = gameObject.transform.Find("ImageBg/Left/Goods/PropsMaskImage/PanelMove/Props/Item").gameObject;
    }

    /// <summary>
    /// 金币UI
    /// </summary>
    private void InitGoldUI()
    {
        // Scroll panel and template row for gold packs, under GoldsMaskImage.
        m_GoldsPanelMoveRectTransform = gameObject.transform.Find("ImageBg/Left/Goods/GoldsMaskImage/PanelMove").gameObject.GetComponent<RectTransform>();
        mGoldsItem = gameObject.transform.Find("ImageBg/Left/Goods/GoldsMaskImage/PanelMove/Golds/Item").gameObject;
    }

    /// <summary>
    /// 初始化皮肤itenList
    /// </summary>
    private void SkidsShowItemList()
    {
        // idx advances with i, so each row's name is its table index and SkidsClickButton and the
        // Reset methods can parse it back.
        int idx = 0;
        for (int i = 0; i < m_SkidsCount; i++)
        {
            GameObject item = null;
            #region difficulty_Skids

            item = GameObject.Instantiate(mSkidsItem);
            item.name = idx.ToString();
            item.transform.SetParent(mSkidsItem.transform.parent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);

            m_SkidsListItem.Add(item);

            // Icons are numbered from 1, so row 0 loads shop_huaban_1.
            string strPath = "Textures/Shop/shop_huaban_" + (i + 1);
            //显示头像
            Image imgHead = item.transform.FindChild("Img_icon").GetComponent<Image>();
            Sprite imgHeadImg = new Sprite();
            imgHeadImg = Resources.Load(strPath, imgHeadImg.GetType()) as Sprite;
            imgHead.sprite = imgHeadImg;

            string strName = m_JsonSkidsInfo[i]["name"].ToString();
            //文本名字
            var nameText = item.transform.FindChild("Txt_name").GetComponent<Text>();
            nameText.text = strName;
            //按钮的图片
            int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(idx, 0);

            // Locked skins get the second row background and unlocked ones the first.
            Image imgSp = item.GetComponent<Image>();
            Sprite imgImg = new Sprite();
            if (nLocked == 1)
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
            }
            else
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImg.GetType()) as Sprite;
            }
            imgSp.GetComponent<Image>().sprite = imgImg;
            idx++;
            //点击会调用
            var btn = item.GetComponent<Button>();
            // The lambda captures this iteration's item and SkidsClickButton reads the index from
            // its name.
            btn.onClick.AddListener(() =>
            {
                int nId = int.Parse(item.name);
                SkidsClickButton(item);
            });
            #endregion
        }

        // Positions the new rows and selects the equipped skin, provided the skin tab is current.
        ResetSkidsData();
    }

    /// <summary>
    /// 初始化道具itenList
    /// </summary>
    private void PropsShowItemList()
    {
        // Each prop row takes its name and icon path from the prop table; its name is set to the
        // index before it is added to the list.
        for (int i = 0; i < m_PropsCount; i++)
        {
            GameObject item = null;

            string strName = m_JsonPropsInfo[i]["propsname"].ToString();

            item = GameObject.Instantiate(mPropsItem);

            string strPath = m_JsonPropsInfo[i]["headimage"].ToString();
            //显示头像
            Image imgHead = item.transform.FindChild("Img_icon").GetComponent<Image>();
            Sprite imgHeadImg = new Sprite();
            imgHeadImg = Resources.Load(strPath, imgHeadImg.GetType()) as Sprite;
            imgHead.sprite = imgHeadImg;
            //文本名字
            var nameText = item.transform.FindChild("Txt_name").GetComponent<Text>();
            nameText.text = strName;

            item.name = i.ToString();
            item.transform.SetParent(mPropsItem.transform.parent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);

            m_PropsListItem.Add(item);

            //点击会调用
            var btn = item.GetComponent<Button>();
            // The lambda captures this iteration's item, so each row reports itself to
            // PropsClickButton.
            btn.onClick.AddListener(() =>
            {
                PropsClickButton(item);
            });
        }

        // Lays out the rows only if the prop tab is current; otherwise the first switch to that
        // tab does it.
        ResetPropsData();
    }

    /// <summary>
    /// 初始化金币itenList
    /// </summary>
    private void GoldsShowItemList()
    {
        // j advances with i, giving each row its table index as its name.
        int j = 0;
        for (int i = 0; i < m_GoldsCount; i++)
        {
            string strName = m_JsonGoldsInfo[i]["goldsname"].ToString();

            GameObject item = GameObject.Instantiate(mGoldsItem);

            string strPath = m_JsonGoldsInfo[i]["headimage"].ToString();
            //显示头像
            Image imgHead = item.transform.FindChild("Img_icon").GetComponent<Image>();
            Sprite imgHeadImg = new Sprite();
            imgHeadImg = Resources.Load(strPath, imgHeadImg.GetType()) as Sprite;
            imgHead.sprite = imgHeadImg;
            //文本名字
            var nameText = item.transform.FindChild("Txt_name").GetComponent<Text>();
            nameText.text = strName;

            //点击会调用
            var btn = item.GetComponent<Button>();
            // The listener is added before the row is named, which is fine because the lambda
            // reads item.name only when clicked.
            btn.onClick.AddListener(() =>
            {
                int nId = int.Parse(item.name);
                GoldsClickButton(item);
            });

            item.name = j.ToString();
            item.transform.SetParent(mGoldsItem.transform.parent);
            item.transform.localEulerAngles = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);

            m_GoldsListItem.Add(item);

            j++;
        }

        // Lays out the gold rows when the gold tab is current.
        ResetGoldsData();
    }

    //点击会调用
    public void SkidsClickButton(GameObject item)
    {
        // The click sound plays even on the current row, and that click then returns without
        // redrawing.
        SoundMgr.Instance.SoundPlay("ui_click", false);

        int nId = int.Parse(item.name);
        if (nId == m_CurrSkidSelect)
        {
            return;
        }
        // Hides every row's frame and shows it on the clicked one; row backgrounds are left
        // unchanged, since they show lock state.
        foreach (GameObject itemPre in m_SkidsListItem)
        {
            itemPre.transform.Find("Img_kuang").gameObject.SetActive(false);
        }
        m_CurrSkidSelect = nId;
        //铺背景
        item.transform.Find("Img_kuang").gameObject.SetActive(true);
        //左侧背景铺背景,初始化数据变化
        m_LeftSkidsImage.transform.position = new Vector3(m_LeftSkidsImage.transform.position.x, item.transform.position.y, m_LeftSkidsImage.transform.position.z);

        // Fills the detail panel for the new selection without touching the equipped index.
        SetSkidsDataInfo(m_CurrSkidSelect);
    }

    //点击会调用
    private void PropsClickButton(GameObject item)
    {
        // Repeated clicks on the current row stop after the sound.
        SoundMgr.Instance.SoundPlay("ui_click", false);
        int nId = int.Parse(item.name);
        if (nId == m_CurrPropSelect)
        {
            return;
        }

        // Only the previously selected row goes back to the second background, before the new row
        // takes the first.
        foreach (GameObject itemPre in m_PropsListItem)
        {
            int nId1 = int.Parse(itemPre.name);
            if (nId1 == m_CurrPropSelect)
            {
                Image imgSpPre = itemPre.GetComponent<Image>();
                Sprite imgImgPre = new Sprite();
                imgImgPre = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImgPre.GetType()) as Sprite;
                imgSpPre.sprite = imgImgPre;
            }
        }
        m_CurrPropSelect = nId;
        //铺背景
        Image imgSp = item.GetComponent<Image>();
        Sprite imgImg = new Sprite();
        imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
        imgSp.sprite = imgImg;

        //左侧背景铺背景,初始化数据变化
        m_LeftPropsImage.transform.position = new Vector3(m_LeftPropsImage.transform.position.x, item.transform.position.y, m_LeftPropsImage.transform.position.z);

        // The marker moves before the panel is refilled, matching the skin handler's order.
        SetPropsDataInfo(m_CurrPropSelect);
    }

    //点击会调用
    private void TasksMapClickButton(GameObject item)
    {
        // Plays the click sound and returns early when the clicked index equals the current prop
        // index.
        SoundMgr.Instance.SoundPlay("ui_click", false);
        int nId = int.Parse(item.name);
        if (nId == m_CurrPropSelect)
        {
            return;
        }
    }

    //点击会调用
    private void GoldsClickButton(GameObject item)
    {
        // Same flow as the prop handler: restore the old row's background, highlight the new one,
        // move the marker, fill the panel.
        SoundMgr.Instance.SoundPlay("ui_click", false);

        int nId = int.Parse(item.name);
        if (nId == m_CurrGoldSelect)
        {
            return;
        }

        foreach (GameObject itemPre in m_GoldsListItem)
        {
            int nId1 = int.Parse(itemPre.name);
            if (nId1 == m_CurrGoldSelect)
            {
                Image imgSpPre = itemPre.GetComponent<Image>();
                Sprite imgImgPre = new Sprite();
                imgImgPre = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImgPre.GetType()) as Sprite;
                imgSpPre.sprite = imgImgPre;
            }
        }
        m_CurrGoldSelect = nId;
        //铺背景
        Image imgSp = item.GetComponent<Image>();
        Sprite imgImg = new Sprite();
        imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
        imgSp.sprite = imgImg;

        //左侧背景铺背景,初始化数据变化
        m_LeftGoldsImage.transform.position = new Vector3(m_LeftGoldsImage.transform.position.x, item.transform.position.y, m_LeftGoldsImage.transform.position.z);

        SetGoldsDataInfo(m_CurrGoldSelect);
    }

    /// <summary>
    /// 设置Skids的数据
    /// </summary>
    private void SetSkidsDataInfo(int type)
    {
        // Large art is numbered from 1, so type 0 loads shop_da_huaban_1; the big image is then
        // resized to that sprite's own rect.
        string strPath = "Textures/Shop/shop_da_huaban_" + (type + 1);
        Sprite mLock_ImageImg = new Sprite();
        mLock_ImageImg = Resources.Load(strPath, mLock_ImageImg.GetType()) as Sprite;
        m_BigImage.GetComponent<Image>().sprite = mLock_ImageImg;
        Rect rect = mLock_ImageImg.rect;
        m_BigImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);
        // Title comes from m_CurrSkidSelect, which equals type for both callers.
        m_TitleTxt.text = m_JsonSkidsInfo[m_CurrSkidSelect]["name"].ToString();

        //显示钻石或者金币
        //0：金币，1：水晶，2：现金购买

        int nJewelType = int.Parse(m_JsonSkidsInfo[type]["buytype"].ToString());
        // Picks the currency icon by buytype; values outside 0 to 2 keep the initial path.
        string strPath1 = "Textures/Common/common_anniu_shuijing";
        if (nJewelType == 0)
        {
            strPath1 = "Textures/Common/common_anniu_shuijing";
        }
        else if (nJewelType == 1)
        {
            strPath1 = "Textures/Common/common_anniu_zuanshi";
        }
        else if (nJewelType == 2)
        {
            strPath1 = "Textures/Shop/shop_btn_renminbi_icon";
        }
        Sprite sp_temp = new Sprite();
        sp_temp = Resources.Load(strPath1, sp_temp.GetType()) as Sprite;
        m_UseButtonImgJewel.GetComponent<Image>().sprite = sp_temp;

        string strInfo = m_JsonSkidsInfo[type]["info"].ToString();
        m_BigInfo.text = strInfo;

        // Cash prices get a currency suffix; gold and jewel prices show the bare number.
        string strPrice = m_JsonSkidsInfo[type]["price"].ToString();
        if (nJewelType == 2)
        {
            strPrice = m_JsonSkidsInfo[type]["price"].ToString() + "元";
        }
        m_Price.text = strPrice;

        // Three button states: the equipped skin is disabled as in use, an unlocked skin offers
        // use, a locked one shows the buy label and price.
        if (m_CurrSkidSelected == m_CurrSkidSelect)
        {
            _UseBtn.interactable = false;
            m_UseButtonImgJewel.gameObject.SetActive(false);
            m_Price.gameObject.SetActive(false);
            m_UseTxt.text = "使用中";
            m_UseTxt.color = new Color(0.48f, 0.23f, 0.094f, 1f);
        }
        else
        {
            _UseBtn.interactable = true;
            m_UseTxt.color = new Color(1f, 1f, 1f, 1f);

            int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(type, 0);
            if (nLocked == 1)
            {
                //根据是否通关，生成解锁按钮变化
                m_UseButtonImgJewel.gameObject.SetActive(false);
                m_Price.gameObject.SetActive(false);
                m_UseTxt.text = "使用";
            }
            else
            {
                // For cash the icon is hidden and the price centred at x 0; otherwise the icon
                // shows and the price shifts to x 25 to make room.
                if (nJewelType == 2)
                {
                    m_UseButtonImgJewel.gameObject.SetActive(false);
                    m_Price.transform.localPosition = new Vector2(0, 0);
                }
                else
                {
                    m_UseButtonImgJewel.gameObject.SetActive(true);
                    m_Price.transform.localPosition = new Vector2(25, 0);
                }

                m_Price.gameObject.SetActive(true);
                m_UseTxt.text = "购买";
            }
        }
    }

    /// <summary>
    /// 设置Porps的数据
    /// </summary>
    private void SetPropsDataInfo(int type)
    {
        // The prop's headimage serves as both row icon and big image, and the big image is sized
        // to that sprite's rect.
        string strPath = m_JsonPropsInfo[type]["headimage"].ToString();
        Sprite mLock_ImageImg = new Sprite();
        mLock_ImageImg = Resources.Load(strPath, mLock_ImageImg.GetType()) as Sprite;
        m_BigImage.GetComponent<Image>().sprite = mLock_ImageImg;

        Rect rect = mLock_ImageImg.rect;
        m_BigImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);

        m_TitleTxt.text = m_JsonPropsInfo[type]["propsname"].ToString();

        string strBuyPath = m_JsonPropsInfo[type]["buyimage"].ToString();
        Sprite mLock_BuyImageImg = new Sprite();
        mLock_BuyImageImg = Resources.Load(strBuyPath, mLock_BuyImageImg.GetType()) as Sprite;
        m_UseButtonImgJewel.GetComponent<Image>().sprite = mLock_BuyImageImg;
        m_UseTxt.text = "购买";
        m_UseTxt.color = new Color(1f, 1f, 1f, 1f);
        _UseBtn.interactable = true;

        // Starts in buy state with icon and price visible; the max-level branch below switches
        // these off again.
        m_UseButtonImgJewel.gameObject.SetActive(true);
        m_Price.gameObject.SetActive(true);
        m_Price.transform.localPosition = new Vector2(25, 0);


        string strInfo = m_JsonPropsInfo[type]["info"].ToString();

        //【0：单个道具；1：道具数组】
        int nShowType = int.Parse(m_JsonPropsInfo[type]["showtype"].ToString());
        // Show type 0 is a counted prop: "str1" in the info template is replaced by the player's
        // current count.
        if (nShowType == 0)
        {
            string strTempInfo = strInfo;

            int nPropCount = 0;
            // The counter getter is picked by row index 0, 1 or 2 and called with 10; other
            // indices leave the count at 0.
            if (type == 0)
            {
                nPropCount = EntityMgr.Instance.getPlayer().GetRoleDaoDanCount(10);
            }
            else if (type == 1)
            {
                //道具类型（0：到弹；1：加速；2：火力元珠；）
                nPropCount = EntityMgr.Instance.getPlayer().GetPropDashCount(10);
            }
            else if (type == 2)
            {
                nPropCount = EntityMgr.Instance.getPlayer().GetRoleHuoLiYuanZhuCount(10);
            }
            strTempInfo = strTempInfo.Replace("str1", nPropCount.ToString());

            m_BigInfo.text = strTempInfo;

            // The whole needmoney text is shown as the price.
            string strNeed = m_JsonPropsInfo[type]["needmoney"].ToString();
            m_Price.text = strNeed;
        }
        else if (nShowType == 1)
        {
            //子弹类型
            int nSortId = int.Parse(m_JsonPropsInfo[type]["sortid"].ToString());
            // Show type 1 is a bullet upgrade: sortid picks the bullet slot and the player's level
            // there indexes buycount.
            int nLevel = EntityMgr.Instance.getPlayer().GetRoleBulletLevel(nSortId, 0);

            string strPropCount = m_JsonPropsInfo[type]["buycount"].ToString();

            string[] arrNeedPropsCount = strPropCount.Split('|');

            // With buycount "10|20|30" the length is 3: levels 0 and 1 show current and next
            // values, such as 10 and 20 at level 0, while level 2 takes the max-level branch.
            if (nLevel < arrNeedPropsCount.Length - 1)
            {
                int nAttribute = int.Parse(arrNeedPropsCount[nLevel]);
                int nNextAttribute = int.Parse(arrNeedPropsCount[nLevel + 1]);

                string strTempInfo = strInfo;
                strTempInfo = strTempInfo.Replace("str1", nAttribute.ToString());
                strTempInfo = strTempInfo.Replace("str2", nNextAttribute.ToString());

                m_BigInfo.text = strTempInfo;

                string strNeed = m_JsonPropsInfo[type]["needmoney"].ToString();

                string[] arrNeedPropsNeeds = strNeed.Split('|');
                // The price shown is the needmoney entry after the current level, the same entry
                // onUseBtn charges.
                m_Price.text = arrNeedPropsNeeds[nLevel + 1];
            }
            else
            {
                // At the last level the maxlevel template gets the final buycount value, and the
                // button is disabled with icon and price hidden.
                string strInfoMax = m_JsonPropsInfo[type]["maxlevel"].ToString();
                string strMaxInfo = strInfoMax;
                strMaxInfo = strMaxInfo.Replace("str1", arrNeedPropsCount[arrNeedPropsCount.Length - 1]);
                m_BigInfo.text = strMaxInfo;

                m_UseTxt.text = "已满级";
                _UseBtn.interactable = false;

                m_UseButtonImgJewel.gameObject.SetActive(false);
                m_Price.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置Golds的数据
    /// </summary>
    private void SetGoldsDataInfo(int type)
    {
        // The big image uses the row's headimage and is sized to that sprite's rect, as on the
        // prop tab.
        string strPath = m_JsonGoldsInfo[type]["headimage"].ToString();
        Sprite mLock_ImageImg = new Sprite();
        mLock_ImageImg = Resources.Load(strPath, mLock_ImageImg.GetType()) as Sprite;
        m_BigImage.GetComponent<Image>().sprite = mLock_ImageImg;

        Rect rect = mLock_ImageImg.rect;
        m_BigImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);
        m_TitleTxt.text = m_JsonGoldsInfo[type]["goldsname"].ToString();

        //显示钻石或者金币
        //0：元宝，1：蓝水晶，2：现金

        int nBuyType = int.Parse(m_JsonGoldsInfo[type]["buytype"].ToString());
        // Same icon choice as the skin panel: unknown buytype values keep the first path.
        string strPath1 = "Textures/Common/common_anniu_shuijing";
        if (nBuyType == 0)
        {
            strPath1 = "Textures/Common/common_anniu_shuijing";
        }
        else if (nBuyType == 1)
        {
            strPath1 = "Textures/Common/common_anniu_zuanshi";
        }
        else if (nBuyType == 2)
        {
            strPath1 = "Textures/Shop/shop_btn_renminbi_icon";
        }
        Sprite sp_temp = new Sprite();
        sp_temp = Resources.Load(strPath1, sp_temp.GetType()) as Sprite;
        m_UseButtonImgJewel.GetComponent<Image>().sprite = sp_temp;
        m_UseTxt.text = "购买";
        m_UseTxt.color = new Color(1f, 1f, 1f, 1f);
        _UseBtn.interactable = true;

        // Cash rows hide the icon and centre the price; the others show the icon and shift the
        // price to x 25.
        if (nBuyType == 2)
        {
            m_UseButtonImgJewel.gameObject.SetActive(false);
            m_Price.transform.localPosition = new Vector2(0, 0);
        }
        else
        {
            m_UseButtonImgJewel.gameObject.SetActive(true);
            m_Price.transform.localPosition = new Vector2(25, 0);
        }
        m_Price.gameObject.SetActive(true);

        string strInfo = m_JsonGoldsInfo[type]["info"].ToString();
        m_BigInfo.text = strInfo;

        string strPrice = m_JsonGoldsInfo[type]["price"].ToString();
        // Cash prices get the currency suffix.
        if (nBuyType == 2)
        {
            strPrice = m_JsonGoldsInfo[type]["price"].ToString() + "元";
        }
        m_Price.text = strPrice;
    }

    /// <summary>
    /// 从新加载皮肤信息
    /// </summary>
    void ResetSkidsData()
    {
        // Every caller may reach this on any tab, so this guard keeps the skin layout from being
        // drawn over the others.
        if (m_ToggleType != 0)
        {
            return;
        }
        //检测下全皮肤礼包是否购买
        AllSkidGiftHide();

        // Tab label 0 turns white and the other two take the tint colour; each Reset method
        // colours its own label this way.
        m_IconName[0].color = new Color(1f, 1f, 1f, 1f);
        m_IconName[1].color = new Color(0.51f, 0.92f, 0.92f, 1f);
        m_IconName[2].color = new Color(0.51f, 0.92f, 0.92f, 1f);

        // The selection is reset to the equipped skin, so any browsed but unbought skin is
        // deselected on each redraw.
        m_CurrSkidSelected = EntityMgr.Instance.getPlayer().GetUsedSkidID(0);
        m_CurrSkidSelect = m_CurrSkidSelected;

        // The big image animates only on the skin tab; the prop and gold resets disable it and
        // restore the captured position.
        m_BigImage.GetComponent<Animation>().enabled = true;

        m_KuangImage.gameObject.SetActive(false);
        SetSkidsDataInfo(m_CurrSkidSelect);

        //调整ScrollView的component
        m_SkidsPanelMoveRectTransform.sizeDelta = new Vector2(300, 106 * m_SkidsCount - 16);

        // Rows stack 106 units apart downward from y 0, inside a panel 106 * count - 16 high: 10
        // skins give 1044 units and row 3 sits at y -318.
        foreach (GameObject item in m_SkidsListItem)
        {
            int nId = int.Parse(item.name);
            item.transform.localPosition = new Vector3(0, -nId * 106, 0);

            Image imgSp = item.GetComponent<Image>();
            Sprite imgImg = new Sprite();
            if (nId == m_CurrSkidSelected)
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
                imgSp.sprite = imgImg;

                item.transform.Find("Img_kuang").gameObject.SetActive(true);
                m_LeftSkidsImage.transform.position = new Vector3(m_LeftSkidsImage.transform.position.x, item.transform.position.y, m_LeftSkidsImage.transform.position.z);
                // The equipped row shows the in-use badge, the frame and the marker, and the big
                // image and title are set from it.
                GameObject itemImgShow = item.transform.Find("Img_show").gameObject;
                Sprite imgShowImg = new Sprite();
                imgShowImg = Resources.Load("Textures/Shop/shop_shiyongzhong_icon", imgShowImg.GetType()) as Sprite;
                itemImgShow.GetComponent<Image>().sprite = imgShowImg;
                itemImgShow.SetActive(true);

                //铺背景
                string strPath = "Textures/Shop/shop_da_huaban_" + (nId + 1);
                Sprite mLock_ImageImg = new Sprite();
                mLock_ImageImg = Resources.Load(strPath, mLock_ImageImg.GetType()) as Sprite;
                m_BigImage.GetComponent<Image>().sprite = mLock_ImageImg;
                m_TitleTxt.text = m_JsonSkidsInfo[nId]["name"].ToString();
                item.transform.Find("Txt_name").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                item.transform.Find("Img_kuang").gameObject.SetActive(false);

                // Locked rows take the second background, the lock badge and the tinted name
                // colour; unlocked rows the first background with the badge hidden.
                int nLocked = EntityMgr.Instance.getPlayer().GetSkidsLocked(nId, 0);
                GameObject itemImgShow = item.transform.Find("Img_show").gameObject;
                if (nLocked == 1)
                {
                    itemImgShow.SetActive(false);
                    imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
                    imgSp.sprite = imgImg;
                    item.transform.Find("Txt_name").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImg.GetType()) as Sprite;
                    imgSp.sprite = imgImg;

                    Image imgShowImg = itemImgShow.GetComponent<Image>();
                    Sprite imgShowImg1 = new Sprite();
                    imgShowImg1 = Resources.Load("Textures/Shop/shop_weijiesuo_icon", imgShowImg1.GetType()) as Sprite;
                    imgShowImg.sprite = imgShowImg1;

                    //锁定状态下的字段颜色
                    item.transform.Find("Txt_name").GetComponent<Text>().color = new Color(0.51f, 0.92f, 0.92f, 1f);
                }
            }
        }

        // The first four rows need no scroll. From index 4 the panel moves up (index - 3) rows, so
        // index 6 raises it 3 * 106 = 318 units.
        int nPanelMoveStatue = 0;
        if (m_CurrSkidSelect < 4)
        {
            nPanelMoveStatue = 0;
        }
        else
        {
            nPanelMoveStatue = m_CurrSkidSelect - 3;
        }
        m_SkidsPanelMoveRectTransform.localPosition = new Vector3(m_SkidsPanelMoveRectTransform.localPosition.x, nPanelMoveStatue * 106, m_SkidsPanelMoveRectTransform.localPosition.z);
    }

    void ResetPropsData()
    {
        // Returns unless the prop tab is current, so it can be called after any purchase.
        if (m_ToggleType != 1)
        {
            return;
        }

        // 屏蔽全皮肤礼包页面
        m_nAllSkinGiftObj.SetActive(false);

        m_IconName[0].color = new Color(0.51f, 0.92f, 0.92f, 1f);
        m_IconName[1].color = new Color(1f, 1f, 1f, 1f);
        m_IconName[2].color = new Color(0.51f, 0.92f, 0.92f, 1f);

        // The frame is shown, the big image is restored to its captured position and its animation
        // is stopped before the panel is filled.
        m_KuangImage.gameObject.SetActive(true);

        m_BigImage.transform.localPosition = m_BigImageInitPos;
        m_BigImage.GetComponent<Animation>().enabled = false;

        SetPropsDataInfo(m_CurrPropSelect);

        //调整ScrollView的component
        m_PropsPanelMoveRectTransform.sizeDelta = new Vector2(300, 106 * m_PropsCount);

        foreach (GameObject item in m_PropsListItem)
        {
            int nId = int.Parse(item.name);
            // Rows start 43 units below the top and stack 106 apart, so row 2 sits at -43 - 212 =
            // -255 inside a panel 106 * count high.
            item.transform.localPosition = new Vector3(0, -43 - nId * 106, 0);

            Image imgSp = item.GetComponent<Image>();
            Sprite imgImg = new Sprite();
            if (nId == m_CurrPropSelect)
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
                imgSp.sprite = imgImg;
                //左侧背景铺背景,初始化数据变化
                m_LeftPropsImage.transform.position = new Vector3(m_LeftPropsImage.transform.position.x, item.transform.position.y, m_LeftPropsImage.transform.position.z);

                string strPath = m_JsonPropsInfo[nId]["headimage"].ToString();
                Sprite mLock_ImageImg = new Sprite();
                mLock_ImageImg = Resources.Load(strPath, mLock_ImageImg.GetType()) as Sprite;
                m_BigImage.GetComponent<Image>().sprite = mLock_ImageImg;

                m_TitleTxt.text = m_JsonPropsInfo[nId]["propsname"].ToString();
            }
            else
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImg.GetType()) as Sprite;
                imgSp.sprite = imgImg;
            }
        }

        // Same scroll rule as the skin list: no offset below index 4, then (index - 3) * 106.
        int nPanelMoveStatue = 0;
        if (m_CurrPropSelect < 4)
        {
            nPanelMoveStatue = 0;
        }
        else
        {
            nPanelMoveStatue = m_CurrPropSelect - 3;
        }
        m_PropsPanelMoveRectTransform.localPosition = new Vector3(m_PropsPanelMoveRectTransform.localPosition.x, nPanelMoveStatue * 106, m_PropsPanelMoveRectTransform.localPosition.z);
    }

    /// <summary>
    /// 从新加载金币信息
    /// </summary>
    void ResetGoldsData()
    {
        // Returns unless the gold tab is current; unlike the other lists, the panel position is
        // not changed here.
        if (m_ToggleType != 2)
        {
            return;
        }

        // 屏蔽全皮肤礼包页面
        m_nAllSkinGiftObj.SetActive(false);

        m_IconName[0].color = new Color(0.51f, 0.92f, 0.92f, 1f);
        m_IconName[1].color = new Color(0.51f, 0.92f, 0.92f, 1f);
        m_IconName[2].color = new Color(1f, 1f, 1f, 1f);

        m_KuangImage.gameObject.SetActive(true);

        m_BigImage.transform.localPosition = m_BigImageInitPos;
        m_BigImage.GetComponent<Animation>().enabled = false;
        //调整ScrollView的component
        m_GoldsPanelMoveRectTransform.sizeDelta = new Vector2(300, 106 * m_GoldsCount);

        // Rows are placed the same way as the prop rows; the detail panel is filled only from the
        // row whose index matches m_CurrGoldSelect.
        foreach (GameObject item in m_GoldsListItem)
        {
            int nId = int.Parse(item.name);
            item.transform.localPosition = new Vector3(0, -43 - nId * 106, 0);

            Image imgSp = item.GetComponent<Image>();
            Sprite imgImg = new Sprite();
            if (nId == m_CurrGoldSelect)
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_1", imgImg.GetType()) as Sprite;
                imgSp.sprite = imgImg;
                //左侧背景铺背景,初始化数据变化
                m_LeftGoldsImage.transform.position = new Vector3(m_LeftGoldsImage.transform.position.x, item.transform.position.y, m_LeftGoldsImage.transform.position.z);

                // If no row index equals m_CurrGoldSelect, the detail panel keeps whatever it
                // showed before.
                SetGoldsDataInfo(m_CurrGoldSelect);
            }
            else
            {
                imgImg = Resources.Load("Textures/Shop/shop_ui_zixiangdiban_2", imgImg.GetType()) as Sprite;
                imgSp.sprite = imgImg;
            }

        }
    }

    #endregion

    #region 点击事件

    private void onYesCallBack()
    {
        Debug.Log("onYesCallBack");
        // Logs, then rechecks whether the all-skin gift panel should still be shown.
        AllSkidGiftHide();
    }

    private void onCancelCallBack()
    {
        Debug.Log("onCancelCallBack");
    }

    /// <summary>
    /// 前往金币神店
    /// </summary>
    public void InToGoldStore()
    {
        SoundMgr.Instance.SoundPlay("ui_click", false);

        // Box ID 1 must be set before PropResetPos, which does nothing while it is 0; type 1
        // selects the first gold row whose type column is 1.
        m_nGetBoxID = 1;
        //【金币（水晶）的id：0：金币，1：元宝，2：水晶】
        m_nGetCount = 1;
        PropResetPos();
    }

    /// <summary>
    /// 前往水晶商店
    /// </summary>
    public void InToJewelStore()
    {
        SoundMgr.Instance.SoundPlay("ui_click", false);

        // Same as InToGoldStore but matches type 2, the jewel pack in the gold table.
        m_nGetBoxID = 1;
        m_nGetCount = 2;
        PropResetPos();
    }
    #endregion

    List<string> GetCallFunUI()
    {
        // OnLoadData reads this list four times: once for its count and once each for indices 1 to
        // 3.
        return UIManager.Instance.GetParamsList();
    }
}
