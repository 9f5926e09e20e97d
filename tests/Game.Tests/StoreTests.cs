/*
 * Checks the store and gift screens reached from the home panel. It buys skids, props and currency
 * rows with gold, jewels or cash, checks which row opens when the store is opened from other
 * screens, and works the gift and offer popups. Row paths are kept as constants, with the row
 * index appended. Cash purchases go through SDKMgr, whose TestAnswerPaid switch decides whether a
 * payment succeeds; Paid turns it on around one action only, so every other click is answered
 * unpaid.
 */
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    const string Skids = "UIStore/ImageBg/Left/Goods/SkidsMaskImage/PanelMove/Skids/", Props = "UIStore/ImageBg/Left/Goods/PropsMaskImage/PanelMove/Props/",
        Golds = "UIStore/ImageBg/Left/Goods/GoldsMaskImage/PanelMove/Golds/", Tabs = "UIStore/ImageBg/Left/GoodsIcon/", Right = "UIStore/ImageBg/Right/",
        Use = "UIStore/ImageBg/Right/UseBtn", Gifts = "UIBigGift/ImageBg/MaskImage/PanelMove/";

    static Player P => EntityMgr.Instance.getPlayer();

    /// <summary>
    /// Opens home with the given prefs, clicks the store button and waits half a second for the
    /// store to build its rows.
    /// </summary>
    static void Store(string prefs)
    {
        Game.Home(prefs);
        Game.Click("UIHome/Panel/StoreBtn");
        Engine.Wait(0.5f);
    }

    static void Paid(System.Action buy)
    {
        // The finally resets the switch even when buy throws, so a failed assert cannot leave
        // later clicks paid.
        SDKMgr.TestAnswerPaid = true;
        try { buy(); } finally { SDKMgr.TestAnswerPaid = false; }
    }

    [Fact]
    public void SkidsAreBoughtWithGoldOrJewelsOnceAndUsed()
    {
        // With 2500 gold and 60 jewels, skid 1 shows locked and costs 2000. Use buys it and puts
        // it in use, leaving 500 and opening the success popup. A second Use on the owned skid
        // charges nothing.
        Store("\"GameGoldData\":2500,\"GameJewelData\":60");
        Assert.Equal("神之子滑板", Game.Text(Skids + "9/Txt_name"));
        Assert.Equal("Textures/Shop/shop_weijiesuo_icon", GameObject.Find(Skids + "1/Img_show").GetComponent<Image>().sprite.name);
        Assert.Equal("使用中", Game.Text(Use + "/Text"));

        Game.Click(Skids + "1");
        Assert.Equal("2000", Game.Text(Use + "/Price"));
        Game.Click(Use);
        Assert.Equal(500, P.m_nGameGoldCount);
        Assert.Equal("500", Game.Text("UIStore/ImageBg/Top/TitalImage/AddGold/TextCount"));
        Assert.Equal(1, P.GetSkidsLocked(1));
        Assert.Equal(1, P.GetUsedSkidID());
        Assert.Equal("使用中", Game.Text(Use + "/Text"));
        Assert.True(Game.Open("UIBuySuc"));
        Game.Click(Use);
        Assert.Equal(500, P.m_nGameGoldCount);

        // Skid 4 lacks gold and skid 6 lacks jewels. Each shows its shortfall window and stays
        // locked, with gold unchanged.
        Game.Click(Skids + "4");
        Game.Click(Use);
        Assert.Equal("金币不足！", Game.Text("UIWindow/Panel/Content"));
        Game.Click("UIWindow/Panel/CancelBtn");
        Game.Click(Skids + "6");
        Game.Click(Use);
        Assert.Equal("钻石不足！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(0, P.GetSkidsLocked(4) + P.GetSkidsLocked(6));
        Assert.Equal(500, P.m_nGameGoldCount);

        // Skid 5 costs 50 jewels, taking 60 down to 10. Selecting skid 1 again relabels the button
        // for use, and Use puts skid 1 back in use.
        Game.Click(Skids + "5");
        Game.Click(Use);
        Assert.Equal(10, P.m_nGameJewelCount);
        Game.Click(Skids + "1");
        Assert.Equal("使用", Game.Text(Use + "/Text"));
        Game.Click(Use);
        Assert.Equal(1, P.GetUsedSkidID());

        // Skids 7 and 8 are priced in cash. Unpaid, both stay locked and the log records the
        // unpaid call.
        Game.Click(Skids + "7");
        Assert.Equal("6元", Game.Text(Use + "/Price"));
        Game.Click(Use);
        Game.Click(Skids + "8");
        Game.Click(Use);
        Assert.Equal(0, P.GetSkidsLocked(7) + P.GetSkidsLocked(8));
        Assert.Contains("SDKMgr.Pay(17): unpaid", Game.Log.ToString());
        Game.NoExceptions();
    }

    [Fact]
    public void PropsAndGoldPagesSellStepLevelsAndCashPaysNothing()
    {
        // The Prop tab turns the Skid toggle off and hides the skid rows. Use on the preselected
        // prop costs 500 and sets GetRoleDaoDanCount(0) to 15.
        Store("\"GameGoldData\":3000,\"GameJewelData\":15");
        Game.Click(Tabs + "Prop");
        Assert.False(GameObject.Find(Tabs + "Skid").GetComponent<Toggle>().isOn);
        Assert.False(Game.Open(Skids + "0"));
        Game.Click(Use);
        Assert.Equal(15, P.GetRoleDaoDanCount(0));
        Assert.Equal(2500, P.m_nGameGoldCount);

        // Prop 3 rises in levels. Level 1 costs 1000, leaving 3000 - 500 - 1000 = 1500. The next
        // level costs 2000 and the info line shows the old and new limits, so a second Use fails
        // for lack of gold.
        Game.Click(Props + "3");
        Assert.Equal("1000", Game.Text(Use + "/Price"));
        Game.Click(Use);
        Assert.Equal(1, P.GetRoleBulletLevel(0));
        Assert.Equal(1500, P.m_nGameGoldCount);
        Assert.Equal("2000", Game.Text(Use + "/Price"));
        Assert.Equal("子弹上限：12发 >> 14发", Game.Text(Right + "Info"));
        Game.Click(Use);
        Assert.Equal("金币不足！", Game.Text("UIWindow/Panel/Content"));
        Game.Click("UIWindow/Panel/CancelBtn");

        // On the Gold tab, Use on the preselected row leaves jewels at 15. Row 6 costs 10 jewels
        // (15 to 5) and leaves gold at 2500. A second Use fails for lack of jewels without
        // changing gold.
        Game.Click(Tabs + "Gold");
        Assert.Equal("30蓝水晶", Game.Text(Right + "Title"));
        Game.Click(Use);
        Assert.Equal(15, P.m_nGameJewelCount);
        Game.Click(Golds + "6");
        Game.Click(Use);
        Assert.Equal(2500, P.m_nGameGoldCount);
        Assert.Equal(5, P.m_nGameJewelCount);
        Game.Click(Use);
        Assert.Equal("钻石不足！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(2500, P.m_nGameGoldCount);

        // Going back to the Skid tab shows the skid rows and hides the gold rows again.
        Game.Click(Tabs + "Skid");
        Assert.True(Game.Open(Skids + "0"));
        Assert.False(Game.Open(Golds + "0"));
        Game.NoExceptions();
    }

    [Fact]
    public void OpenedFromAnotherScreenTheStoreLandsOnTheGoldOrJewelRow()
    {
        // The last OpenUI argument picks the landing row: 1 from role select opens on gold row 3,
        // and 2 from the mecha screen opens on a jewel row. The AddGold button jumps to gold row 3
        // even from the Skid tab and changes that row's sprite.
        Game.Home();
        UIManager.Instance.OpenUI(EnumUIType.UIStore, EnumUIType.UIRoleSelect, 0, 1, 1);
        Engine.Wait(0.2f);
        Assert.True(Game.Open(Golds + "3"));
        Assert.Equal("2500金币", Game.Text(Right + "Title"));
        Game.Click("UIStore/ImageBg/CloseBtn");
        UIManager.Instance.OpenUI(EnumUIType.UIStore, EnumUIType.UIMecha, 0, 1, 2);
        Assert.Equal("30蓝水晶", Game.Text(Right + "Title"));
        Game.Click(Tabs + "Skid");
        Game.Click("UIStore/ImageBg/Top/TitalImage/AddGold");
        Assert.Equal("2500金币", Game.Text(Right + "Title"));
        Assert.Equal("Textures/Shop/shop_ui_zixiangdiban_1", GameObject.Find(Golds + "3").GetComponent<Image>().sprite.name);
        Game.NoExceptions();
    }

    [Fact]
    public void TheAllSkinGiftCountsSkidsNotRoles()
    {
        // Owning roles 1 to 4 does not hide the all-skin gift. Bought paid, it unlocks skid 9 and
        // records gift 5, then hides the gift button and closes the info screen.
        Store("\"ROLELOCKEDDATA1\":1,\"ROLELOCKEDDATA2\":1,\"ROLELOCKEDDATA3\":1,\"ROLELOCKEDDATA4\":1");
        Assert.True(Game.Open("UIStore/ImageBg/AllSkinGift"));
        Assert.Equal(0, P.GetBigGiftLockID(5));
        Game.Click("UIStore/ImageBg/AllSkinGift");
        Assert.Equal("购买", Game.Text("UIGiftInfo/ImageBg/ButtonBuy/Text"));
        Paid(() => Game.Click("UIGiftInfo/ImageBg/ButtonBuy"));
        Assert.Equal(1, P.GetSkidsLocked(9));
        Assert.Equal(1, P.GetBigGiftLockID(5));
        Assert.False(Game.Open("UIStore/ImageBg/AllSkinGift"));
        Assert.False(Game.Open("UIGiftInfo"));
        Game.NoExceptions();
    }

    [Fact]
    public void FirstChargeUnpaidChangesNothingPaidGrantsGoldJewelsAndHidesTheButton()
    {
        // Unpaid, first charge changes neither its flag nor gold, and closing it keeps the home
        // button. Paid, it sets the flag, adds 2000 gold (100 to 2100) and 100 jewels, closes
        // itself and hides the button.
        Game.Home("\"GameGoldData\":100");
        Game.Click("UIHome/Panel/ButtonFirstCharge");
        Game.Click("UIFirstCharge/ImageBg/BuyBtn");
        Assert.Equal(0, P.GetFirstCharge(0));
        Assert.Equal(100, P.m_nGameGoldCount);
        Game.Click("UIFirstCharge/ImageBg/CloseBtn");
        Assert.False(Game.Open("UIFirstCharge"));
        Assert.True(Game.Open("UIHome/Panel/ButtonFirstCharge"));

        Game.Click("UIHome/Panel/ButtonFirstCharge");
        Paid(() => Game.Click("UIFirstCharge/ImageBg/BuyBtn"));
        Assert.Equal(1, P.GetFirstCharge(0));
        Assert.Equal(2100, P.m_nGameGoldCount);
        Assert.Equal(100, P.m_nGameJewelCount);
        Assert.False(Game.Open("UIFirstCharge"));
        Assert.False(Game.Open("UIHome/Panel/ButtonFirstCharge"));
        Game.NoExceptions();
    }

    [Fact]
    public void BigGiftsListPricesHotMarksAndOwnedGiftsAndPayOnlyWhenPaid()
    {
        // Gift 4 is preset as owned, so its button reads owned and cannot be pressed. Row 0 shows
        // its current price and a hot mark that row 1 lacks.
        Store("\"BigGiftLocked4\":1");
        Game.Click("UIStore/ImageBg/BigGiftBtn");
        Engine.Wait(0.1f);
        Assert.Equal("超值礼包", Game.Text(Gifts + "6/Name"));
        Assert.Equal("现价：29元", Game.Text(Gifts + "0/NewPrice"));
        Assert.True(Game.Open(Gifts + "0/HotBuy"));
        Assert.False(Game.Open(Gifts + "1/HotBuy"));
        Assert.Equal("已拥有", Game.Text(Gifts + "4/ButtonBuy/Text"));
        Assert.False(GameObject.Find(Gifts + "4/ButtonBuy").GetComponent<Button>().interactable);

        // Unpaid, neither the row's buy button nor the info screen's grants gift 3 or its items,
        // and the info screen stays open. Paid, the gift flag, role 3, skid 8 and mecha 4 must sum
        // to 4. Gift 2, paid, sets gold to 20000 and jewels to 500, and the store's counter
        // follows.
        Game.Click(Gifts + "3/ButtonBuy");
        Game.Click(Gifts + "3/ButtonInfo");
        Assert.Equal("Textures/libao/libao_datu_4", GameObject.Find("UIGiftInfo/ImageBg").GetComponent<Image>().sprite.name);
        Game.Click("UIGiftInfo/ImageBg/ButtonBuy");
        Assert.Equal(0, P.GetBigGiftLockID(3) + P.GetGameRoleLocked(3) + P.GetSkidsLocked(8));
        Assert.True(Game.Open("UIGiftInfo"));

        Paid(() => Game.Click("UIGiftInfo/ImageBg/ButtonBuy"));
        Assert.Equal(4, P.GetBigGiftLockID(3) + P.GetGameRoleLocked(3) + P.GetSkidsLocked(8) + P.GetGameMechaLocked(4));
        Assert.Equal("已拥有", Game.Text(Gifts + "3/ButtonBuy/Text"));
        Paid(() => Game.Click(Gifts + "2/ButtonBuy"));
        Assert.Equal(20000, P.m_nGameGoldCount);
        Assert.Equal(500, P.m_nGameJewelCount);
        Assert.Equal("20000", Game.Text("UIStore/ImageBg/Top/TitalImage/AddGold/TextCount"));
        Game.NoExceptions();
    }

    [Fact]
    public void RedVersionShowsEachCallersOfferPaysNothingUnpaidAndRestoresTime()
    {
        // Setting switch types 4 and 5 makes home show offer 4 at once, with time paused at scale
        // 0 and its bought flag already 1. Closing the offer restores scale 1.
        Game.Home("", p => p.m_nSwitchType[4] = p.m_nSwitchType[5] = 1);
        Assert.Equal("限时领取", Game.Text("UIRedVersion/ImageBg/BuyBtn/Text"));
        Assert.Equal(1, P.GetRedVersionBought(4));
        Assert.Equal(0f, Time.timeScale);
        Game.Click("UIRedVersion/ImageBg/BuyBtn");
        Game.Click("UIRedVersion/ImageBg/CloseBtn");
        Assert.Equal(1f, Time.timeScale);
        // The store button brings up another offer, and an unpaid buy leaves gold at 0. Offer 5,
        // opened with an object array and paid, grants 20000 gold, records the purchase and
        // closes.
        Game.Click("UIHome/Panel/StoreBtn");
        Engine.Wait(0.2f);
        Assert.Equal("Textures/xinzeng/xinzeng_caifudalibao", GameObject.Find("UIRedVersion/ImageBg").GetComponent<Image>().sprite.name);
        Game.Click("UIRedVersion/ImageBg/BuyBtn");
        Assert.Equal(0, P.m_nGameGoldCount);
        Game.Click("UIRedVersion/ImageBg/CloseBtn");
        UIManager.Instance.OpenUI(EnumUIType.UIRedVersion, new System.Object[] { 5 });
        Paid(() => Game.Click("UIRedVersion/ImageBg/BuyBtn"));
        Assert.Equal("20000", Game.Text("UIStore/ImageBg/Top/TitalImage/AddGold/TextCount"));
        Assert.Equal(1, P.GetRedVersionBought(5));
        Assert.False(Game.Open("UIRedVersion"));

        // Each remaining offer index has its own image and button label. Unpaid clicks grant none
        // of mecha 4, role 3, map 1 or offer 7, and time runs again once the offers are closed.
        foreach (var (index, sprite, text) in new[] { (3, "galizhuanshulibao", "确定"), (4, "zijingyun", "限时领取"), (6, "ditudalibao", "立即体验"), (7, "longqituanlibao", "立即拥有") })
        {
            UIManager.Instance.OpenUI(EnumUIType.UIRedVersion, index);
            Assert.Equal("Textures/xinzeng/xinzeng_" + sprite, GameObject.Find("UIRedVersion/ImageBg").GetComponent<Image>().sprite.name);
            Assert.Equal(text, Game.Text("UIRedVersion/ImageBg/BuyBtn/Text"));
            Game.Click("UIRedVersion/ImageBg/BuyBtn");
            Game.Click("UIRedVersion/ImageBg/CloseBtn");
        }
        Assert.Equal(0, P.GetGameMechaLocked(4) + P.GetGameRoleLocked(3) + P.GetGameMapLocked(1) + P.GetRedVersionBought(7));
        Assert.Equal(1f, Time.timeScale);
        Game.NoExceptions();
    }
}
