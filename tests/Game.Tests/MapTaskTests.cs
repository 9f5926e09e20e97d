/*
 * Covers the blessing, map, task, achievement, ranking and test screens. Each test seeds gold,
 * jewels and progress through PlayerPrefs keys passed to Game.Home. It then presses buttons by
 * scene path and waits out slides with Engine.Wait. It checks both the texts shown and the
 * Player's counters. Carousels are checked through the PanelMove transform's localPosition, and
 * purchases through the balance before and after.
 */
using System.Linq;
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTaskTests
{
    /// <summary>
    /// Read on every use, so it follows the Player created by the latest boot.
    /// </summary>
    static Player P => Singleton<EntityMgr>.Instance.getPlayer();

    const string Cards = "UIAchievementTask/ImageBg/EnhanceScrollView/PanelMove/";
    const string Tasks = "UITask/ImageBg/Left/Tasks/TaskMaskImage/";

    [Fact]
    public void BlessingCostsTenJewelsIsKeptOnThePlayerAndStartsTheRun()
    {
        // Ten jewels pay exactly one blessing: BuyBtn empties them and picks a type. The text
        // whose index is the type value minus one takes the highlight colour; for example, value 3
        // colours Text2.
        Game.Home("\"GameJewelData\":10");
        Game.Click("UIHome/Panel/StartBtn");
        Engine.Wait(0.2f);
        Game.Click("UIBlessing/Panel/BuyBtn");
        Engine.Wait(1);
        Assert.Equal(0, P.m_nGameJewelCount);
        Assert.NotEqual(BlessingType.BlessingType_None, P._blessingType);
        int chosen = (int)P._blessingType - 1;
        Assert.Equal(new Color(0.19f, 0.66f, 0.82f, 1f), GameObject.Find("UIBlessing/Panel/Text" + chosen).GetComponent<Text>().color);

        // A second buy with 0 jewels shows the shortage message and spends nothing.
        Game.Click("UIBlessing/Panel/BuyBtn");
        Assert.Equal("钻石不足！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(0, P.m_nGameJewelCount);
        UIManager.Instance.CloseUI(EnumUIType.UIWindow);

        // StartBtn enters GameState.Play with UIPlay open, the game music playing and the task
        // line starting at 0 of 10.
        Game.Click("UIBlessing/Panel/StartBtn");
        Engine.Wait(0.5f);
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Assert.True(Game.Open("UIPlay"));
        var bgm = (AudioSource)Game.Sound("_bgm");
        Assert.True(bgm.isPlaying && bgm.clip.name.EndsWith("music_game"));
        Assert.Equal("奔蛇摔倒0/10次", GameObject.Find("UIPlay").GetComponent<UIPlay>()._teskText.text);

        // after a settlement the blessing restarts the run by reloading the scene
        GameObject player = GameObject.Find("Player");
        // With UISettlement as UIBlessing's argument, StartBtn reloads the scene. The old Player
        // object is destroyed, which Unity's == null reports, and m_nGameReStart is cleared again.
        UIManager.Instance.OpenUI(EnumUIType.UIBlessing, EnumUIType.UISettlement);
        Engine.Wait(0.2f);
        Game.Click("UIBlessing/Panel/StartBtn");
        Engine.Wait(0.5f);
        Assert.True(player == null);
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Assert.False(P.m_nGameReStart);
        Game.NoExceptions();
    }

    [Fact]
    public void MapCarouselPagesByButtonsAndDragBuysAMapAndReloadsPlayOnClose()
    {
        // 3500 gold is enough for a 3000 map and leaves 500; 50 jewels stay short of the
        // jewel-priced map.
        Game.Home("\"GameGoldData\":3500,\"GameJewelData\":50");
        Game.Click("UIHome/Panel/MapBtn");
        Engine.Wait(0.5f);
        Assert.Equal("荒漠公路", Game.Text("UIMap/ImageBg/MapName"));
        Assert.Equal("使用中", Game.Text("UIMap/ImageBg/UseBtn/Text"));
        // Each BtnLeft and each rightward drag from x 100 to 300 changes the map by one page, with
        // 0.5 s for the slide.
        Game.Click("UIMap/ImageBg/BtnLeft");
        Engine.Wait(0.5f);
        Game.Click("UIMap/ImageBg/BtnLeft");
        Engine.Wait(0.5f);
        Assert.Equal("流沙古城", Game.Text("UIMap/ImageBg/MapName"));
        Engine.Drag(100, 300, 300, 300);
        Engine.Wait(0.5f);
        Assert.Equal("熔岩峡谷", Game.Text("UIMap/ImageBg/MapName"));
        Assert.Equal("3000", Game.Text("UIMap/ImageBg/UseBtn/Price/Txt_Price"));

        // 3500 − 3000 = 500 gold. Map 1 is unlocked and put in use, and UIBuySuc opens without a
        // wait.
        Game.Click("UIMap/ImageBg/UseBtn");
        Assert.True(Game.Open("UIBuySuc"));
        Assert.Equal(500, P.m_nGameGoldCount);
        Assert.Equal(1, P.GetGameMapLocked(1));
        Assert.Equal(1, P.GetGameMapID(0));
        Assert.Equal("使用中", Game.Text("UIMap/ImageBg/UseBtn/Text"));

        // A leftward drag reaches a gold map too dear for 500, and BtnLeft then reaches a jewel
        // map; neither refusal spends anything.
        Engine.Drag(300, 300, 100, 300);
        Engine.Wait(0.5f);
        Game.Click("UIMap/ImageBg/UseBtn");
        Assert.Equal("金币不足！", Game.Text("UIWindow/Panel/Content"));
        Game.Click("UIWindow/Panel/CancelBtn");
        Game.Click("UIMap/ImageBg/BtnLeft");
        Engine.Wait(0.5f);
        Game.Click("UIMap/ImageBg/UseBtn");
        Assert.Equal("钻石不足！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(50, P.m_nGameJewelCount);
        Game.Click("UIWindow/Panel/CancelBtn");

        // Closing UIMap after the purchase shows UILoad, and six seconds later the home is back
        // with map 1 still in use.
        Game.Click("UIMap/ImageBg/CloseBtn");
        Assert.True(Game.Open("UILoad"));
        Engine.Wait(6);
        Assert.True(Game.Open("UIHome"));
        Assert.Equal(1, P.GetGameMapID(0));
        Game.NoExceptions();
    }

    [Fact]
    public void PayingATaskStarsItAdvancesTheTaskAndALevelUpPaysGoldAndDashes()
    {
        Game.Home("\"GameGoldData\":10,\"GameJewelData\":20,\"MakedTaskCount\":2,\"MakedTask02\":3");
        UIManager.Instance.OpenUI(EnumUIType.UITask);
        Engine.Wait(0.5f);
        Assert.Equal("单局获得3个路标", Game.Text(Tasks + "1/Txt_info"));
        Assert.Equal("任务已完成", Game.Text(Tasks + "2/Txt_info"));
        Assert.False(Game.Open(Tasks + "2/Btn_use"));
        Assert.Equal("3/9", Game.Text("UITask/ImageBg/Left/MiniMapMaskImage/PanelMove/0/TxtCurrent"));

        // Paying row 1 takes 10 jewels (20 to 10) and opens UITaskSettlement. After 3 s the level
        // is 2, gold is 10 + 500 = 510 and dashes are 2. The task count is reset and row 1 shows
        // the next task.
        Game.Click(Tasks + "1/Btn_use");
        Assert.Equal(10, P.m_nGameJewelCount);
        Assert.True(Game.Open("UITaskSettlement"));
        Assert.Equal("x500", Game.Text("UITaskSettlement/ImageBg/Award/Gold/Count"));
        Engine.Wait(3);
        Assert.Equal(2, P.GetPlayerLevel(1));
        Assert.Equal("恭喜你升级到 2 级", Game.Text("UITaskSettlement/ImageBg/Center/Tip"));
        Assert.Equal(510, P.m_nGameGoldCount);
        Assert.Equal(10, P.m_nGameJewelCount);
        Assert.Equal(2, P.m_nPropDashCount);
        Assert.Equal(0, P.GetMakedTaskCount(0));
        Assert.Equal("单局旋转10次", Game.Text(Tasks + "1/Txt_info"));
        Assert.Equal("4/36", Game.Text("UITask/ImageBg/TaskCount"));
        Engine.Wait(4);
        Assert.False(Game.Open("UITaskSettlement"));

        // Paying row 0 costs 5 jewels (10 to 5) and counts one task without a level up. With 5
        // jewels left the next row 1 payment is refused.
        Game.Click(Tasks + "0/Btn_use");
        Engine.Wait(2);
        Assert.Equal(1, P.GetMakedTaskCount(0));
        Assert.Equal(2, P.GetPlayerLevel(1));
        Assert.Equal(5, P.m_nGameJewelCount);
        Engine.Wait(5);
        Game.Click(Tasks + "1/Btn_use");
        Assert.Equal("钻石不足！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(5, P.m_nGameJewelCount);
        Game.NoExceptions();
    }

    [Fact]
    public void PickingAMapInTheTaskScreenOpensTheMapAndTheTaskListFollowsIt()
    {
        Game.Home("\"GameGoldData\":4000");
        UIManager.Instance.OpenUI(EnumUIType.UITask);
        Engine.Wait(0.5f);
        // Mini map 1 opens UIMap on that map. Buying and closing from here returns to UITask with
        // rows for the new map and no UILoad; only closing UITask loads.
        Game.Click("UITask/ImageBg/Left/MiniMapMaskImage/PanelMove/1");
        Engine.Wait(0.5f);
        Assert.Equal("熔岩峡谷", Game.Text("UIMap/ImageBg/MapName"));
        Game.Click("UIMap/ImageBg/UseBtn");
        Game.Click("UIMap/ImageBg/CloseBtn");
        Assert.Equal("单局旋转10次", Game.Text(Tasks + "0/Txt_info"));
        Assert.Equal("单局收集600枚金币", Game.Text(Tasks + "2/Txt_info"));
        Assert.False(Game.Open("UITask/ImageBg/Left/MiniMapMaskImage/PanelMove/1/ImageMask"));
        Assert.False(Game.Open("UILoad"));

        Game.Click("UITask/ImageBg/CloseBtn");
        Assert.True(Game.Open("UILoad"));
        Game.NoExceptions();
    }

    [Fact]
    public void AchievementCardsSortFlipClaimTheirOwnRewardsAndPage()
    {
        // 紊乱 (type 9) claimable, 淘气喷火口 at 4/5, 奔蛇摔倒 at 5/10, 八斗完成比赛 at the top level
        Game.Home("\"GameGoldData\":0,\"GameJewelData\":0,\"strIsGetChengjiu90\":1,\"strAchieverLevel90\":1,\"strChengjiuCount90\":5," +
             "\"strChengjiuCount41\":4,\"strChengjiuCount00\":5,\"strAchieverLevel224\":6,\"strIsGetChengjiu224\":2");
        Game.Click("UIHome/Panel/TaskBtn");
        Engine.Wait(0.5f);
        // Card x positions: slots are 250 apart starting at −370, so card 74 is in slot 0, card 20
        // in slot 1 and card 0 in slot 2.
        float X(int row) => GameObject.Find(Cards + row).transform.localPosition.x;
        Assert.Equal(new[] { -370f, -120f, 130f }, new[] { X(74), X(20), X(0) });
        // Card 119 sits 14 pages of 1136 further right, in slot 3: 14 × 1136 − 370 + 3 × 250 =
        // 16284.
        Assert.Equal(14 * 1136 - 370 + 3 * 250, X(119));

        // A click flips a card, and 1.1 s lets the flip finish before its back is read.
        Game.Click(Cards + "0");
        Engine.Wait(1.1f);
        Assert.Equal("奔蛇摔倒10次", Game.Text(Cards + "0/back/info"));
        Assert.Equal("未达成", Game.Text(Cards + "0/back/Button/Text"));
        Game.Click(Cards + "74");
        Engine.Wait(1.1f);
        Assert.Equal("遭遇紊乱5次", Game.Text(Cards + "74/back/info"));
        // Claiming card 74 pays only its own reward: 100 gold, no jewels, and
        // GetRoleDaoDanCount(10) at 12. It raises that achievement to level 2 with a new goal and
        // re-sorts the card into slot 2 at x 130.
        Game.Click(Cards + "74/back/Button");
        Assert.Equal(12, P.GetRoleDaoDanCount(10));
        Assert.Equal(100, P.m_nGameGoldCount);
        Assert.Equal(0, P.m_nGameJewelCount);
        Assert.Equal(2, P.GetAchieverLevel(9, 0));
        Assert.Equal("遭遇紊乱15次", Game.Text(Cards + "74/back/info"));
        Assert.Equal(130f, X(74));

        Transform panel = GameObject.Find(Cards.TrimEnd('/')).transform;
        // A 200-pixel leftward drag moves one page to −1136, and the reverse drag returns to 0.
        // Precision 0 in Assert.Equal rounds to whole units.
        Engine.Drag(300, 300, 100, 300);
        Engine.Wait(1);
        Assert.Equal(-1136f, panel.localPosition.x, 0);
        Engine.Drag(100, 300, 300, 300);
        Engine.Wait(1);
        Assert.Equal(0f, panel.localPosition.x, 0);
        // Twenty BtnRight clicks stop at the last page, −14 × 1136, and one BtnLeft goes back to
        // −13 × 1136.
        for (int i = 0; i < 20; i++)
            Game.Click("UIAchievementTask/ImageBg/BtnRight");
        Engine.Wait(2);
        Assert.Equal(-14 * 1136f, panel.localPosition.x, 0);
        Game.Click("UIAchievementTask/ImageBg/BtnLeft");
        Engine.Wait(2);
        Assert.Equal(-13 * 1136f, panel.localPosition.x, 0);
        Game.NoExceptions();
    }

    [Fact]
    public void RankingShowsTheChosenMapAndLikesStopAtTen()
    {
        // Keys "IsClickGood 3" to "IsClickGood 11" mark eight rows liked, so two more likes reach
        // the limit of ten.
        string liked = string.Join(",", new[] { 3, 5, 6, 7, 8, 9, 10, 11 }.Select(i => "\"IsClickGood " + i + "\":1"));
        Game.Home("\"GameMapData\":2,\"GameGoldData\":40," + liked);
        UIManager.Instance.OpenUI(EnumUIType.UIRankingList);
        Engine.Wait(0.5f);
        const string rows = "UIRankingList/ImageBg/Center/MaskImage/PanelMove/";
        Assert.Equal("流沙古城", Game.Text("UIRankingList/ImageBg/Center/MapName"));
        Assert.Equal("40", Game.Text("UIRankingList/ImageBg/Top/TitalImage/AddGold/TextCount"));
        Assert.Equal("5", Game.Text(rows + "4/Ranking"));
        Assert.False(Game.Open(rows + "3/Button"));

        // Rows 0 and 1 are liked, their buttons hide and their flags become 1. Row 2 is refused
        // with the limit message and keeps flag 0.
        Game.Click(rows + "0/Button");
        Game.Click(rows + "1/Button");
        Assert.False(Game.Open(rows + "1/Button"));
        Assert.Equal(1, P.GetIsClickGood(1));
        Game.Click(rows + "2/Button");
        Assert.Equal("今天的点赞次数已经用完了！", Game.Text("UIWindow/Panel/Content"));
        Assert.Equal(0, P.GetIsClickGood(2));
        Game.Click("UIWindow/Panel/CancelBtn");

        // Both top-bar buttons open UIStore on a preselected item, checked by the Gold toggle and
        // the Right/Title text.
        Game.Click("UIRankingList/ImageBg/Top/TitalImage/AddJewel");
        Engine.Wait(0.5f);
        Assert.True(GameObject.Find("UIStore/ImageBg/Left/GoodsIcon/Gold").GetComponent<Toggle>().isOn);
        Assert.Equal("30蓝水晶", Game.Text("UIStore/ImageBg/Right/Title"));
        Game.Click("UIStore/ImageBg/CloseBtn");
        Game.Click("UIRankingList/ImageBg/Top/TitalImage/AddGold");
        Engine.Wait(0.5f);
        Assert.Equal("2500金币", Game.Text("UIStore/ImageBg/Right/Title"));
        Game.NoExceptions();
    }

    [Fact]
    public void TestScreenListsItsRowsScalesInAndScalesOutToClose()
    {
        // UITest scales its background in: after 0.1 s it is between 0.5 and 0.99, after 0.4 s it
        // is exactly 1, and row Con/11 exists.
        Game.Home("\"GameGoldData\":0");
        UIManager.Instance.OpenUI(EnumUIType.UITest);
        Engine.Wait(0.1f);
        Transform bg = GameObject.Find("UITest/ImageBg").transform;
        Assert.InRange(bg.localScale.x, 0.5f, 0.99f);
        Engine.Wait(0.3f);
        Assert.Equal(1f, bg.localScale.x);
        Assert.True(Game.Open("UITest/ImageBg/Left/Image/Mask/Con/11"));

        // CloseBtn leaves UITest up while it scales out, and 0.3 s later it is gone.
        Game.Click("UITest/ImageBg/CloseBtn");
        Assert.True(Game.Open("UITest"));
        Engine.Wait(0.3f);
        Assert.False(Game.Open("UITest"));
        Assert.Equal(1f, bg.localScale.x);
        Game.NoExceptions();
    }
}
