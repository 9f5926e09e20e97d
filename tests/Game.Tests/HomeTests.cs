/*
 * Drives the home screen through clicks and keys. Each button must open its screen. The idle tip,
 * Escape's exit dialog and the Delete key react only while the home is alone. The music and sound
 * switches must survive a second boot from the saved PlayerPrefs file. The About text, more-games
 * button and first-charge button follow the platform and the save.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ObreFen;
using UnityEngine;
using Xunit;

public class HomeTests
{
    static bool MusicPlays => ((AudioSource)Game.Sound("_bgm")).isPlaying;
    /// <summary>
    /// Reads SoundMgr's private dictionary through Game.Sound. A name counts as playing only if it
    /// has an entry and that source is playing now.
    /// </summary>
    static bool SoundPlays(string name) => ((Dictionary<string, AudioSource>)Game.Sound("_sounds")).TryGetValue(name, out AudioSource s) && s.isPlaying;

    [Fact]
    public void HomeButtonsOpenTheirScreensAndStartClosesTheHome()
    {
        Game.Home();
        // Pairs of button name and expected screen name. TestBtn also opens UIBigGift, so two rows
        // share a screen.
        string[,] pairs = { { "TaskBtn", "UIAchievementTask" }, { "RankBtn", "UIRankingList" }, { "SettingBtn", "UISetting" },
            { "StoreBtn", "UIStore" }, { "RoleSelectBtn", "UIRoleSelect" }, { "MapBtn", "UIMap" }, { "MechaBtn", "UIMecha" },
            { "RoleLevelBtn", "UIRoleLevel" }, { "AboutBtn", "UIAbout" }, { "BigGiftBtn", "UIBigGift" }, { "TestBtn", "UIBigGift" },
            { "ButtonFirstCharge", "UIFirstCharge" } };
        for (int i = 0; i < pairs.GetLength(0); i++)
        {
            Game.Click("UIHome/Panel/" + pairs[i, 0]);
            Engine.Wait(0.2f);
            Assert.True(Game.Open(pairs[i, 1]), pairs[i, 0]);
            // The screen's object name is also its EnumUIType member name, so Enum.Parse yields
            // the value to close.
            UIManager.Instance.CloseUI((EnumUIType)System.Enum.Parse(typeof(EnumUIType), pairs[i, 1]));
            Assert.True(Game.Open("UIHome"));
        }
        Game.Click("UIHome/Panel/StartBtn");
        Assert.False(Game.Open("UIHome"));
        Assert.True(Game.Open("UIBlessing"));
        Game.NoExceptions();
    }

    [Fact]
    public void IdleTipEscapeDialogAndDeleteKeyWorkOnlyWhileTheHomeIsAlone()
    {
        Game.Home();
        // After 5.1 s of idling the tip shows. Opening settings hides it, and 6 s more with
        // UISetting on top do not bring it back.
        Engine.Wait(5.1f);
        Assert.True(Game.Open("UIHome/Panel/Tip"));
        Game.Click("UIHome/Panel/SettingBtn");
        Assert.False(Game.Open("UIHome/Panel/Tip"));
        Engine.Wait(6);
        Assert.False(Game.Open("UIHome/Panel/Tip"));
        // With UISetting open, Delete leaves the Help pref that Game.Home seeded at 1, and Escape
        // opens no exit dialog.
        Engine.Key(KeyCode.Delete);
        Engine.Key(KeyCode.Escape);
        Assert.False(Game.Open("UIWindow"));
        Assert.Equal(1, PlayerPrefs.GetInt("Help"));
        Game.Click("UISetting/ImageBg/CloseBtn");

        // Four seconds after the close is still short of the 5.1 s that showed the tip at the
        // start.
        Engine.Wait(4);
        Assert.False(Game.Open("UIHome/Panel/Tip"));
        Engine.Key(KeyCode.Escape);
        Assert.Contains("确定要退出游戏吗？", Engine.Show("UIWindow"));
        Assert.False(Game.Open("UIHome/Panel/Tip"));
        Engine.Key(KeyCode.Escape);
        Game.Click("UIWindow/Panel/CancelBtn");
        Assert.False(Game.Open("UIWindow"));
        Assert.True(Game.Open("UIHome/Panel"));
        Assert.False(Engine.QuitRequested);

        // Escape then Yes asks the engine to quit and removes the dialog.
        Engine.Key(KeyCode.Escape);
        Game.Click("UIWindow/Panel/YesBtn");
        Assert.True(Engine.QuitRequested);
        Assert.False(Game.Open("UIWindow"));

        // With the home alone again, Delete resets Help to 0.
        Engine.Key(KeyCode.Delete);
        Assert.Equal(0, PlayerPrefs.GetInt("Help"));
        Game.NoExceptions();
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundsAndKeepThemAfterARestart()
    {
        Game.Home();
        Assert.True(MusicPlays);
        Game.Click("UIHome/Panel/SettingBtn");
        Assert.False(Game.Open("UISetting/ImageBg/Tex_Music/Switch/Off"));
        Game.Click("UISetting/ImageBg/Tex_Music/Switch");
        Game.Click("UISetting/ImageBg/Tex_Sound/Switch");
        Assert.False(MusicPlays);
        Game.Click("UISetting/ImageBg/CloseBtn");
        Assert.False(SoundPlays("ui_close"));
        Assert.False(SoundPlays("ui_click"));

        // Reboots from the PlayerPrefs file the first boot wrote, found through its private static
        // field file, so the switch states must come from the save.
        Game.Boot(File.ReadAllText((string)typeof(PlayerPrefs).GetField("file", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)));
        Singleton<EntityMgr>.Instance.createPlayer();
        Game.Load("Play");
        Engine.Wait(0.5f);
        Assert.False(MusicPlays);
        Game.Click("UIHome/Panel/SettingBtn");
        Assert.True(Game.Open("UISetting/ImageBg/Tex_Music/Switch/Off"));
        Assert.True(Game.Open("UISetting/ImageBg/Tex_Sound/Switch/Off"));
        // Turning music back on leaves sounds off. The sound switch's own click then plays
        // ui_click, and its Off child disappears.
        Game.Click("UISetting/ImageBg/Tex_Music/Switch/Off");
        Assert.True(MusicPlays);
        Assert.False(SoundPlays("ui_click"));
        Game.Click("UISetting/ImageBg/Tex_Sound/Switch/Off");
        Assert.True(SoundPlays("ui_click"));
        Assert.False(Game.Open("UISetting/ImageBg/Tex_Sound/Switch/Off"));
        Assert.Equal(1, PlayerPrefs.GetInt("ISSOUNDON"));
        Game.NoExceptions();
    }

    [Fact]
    public void AboutMoreGamesAndFirstChargeButtonFollowThePlatformAndTheSave()
    {
        Game.Home();
        Assert.False(Game.Open("UIHome/Panel/MoreGameBtn"));
        Game.Click("UIHome/Panel/AboutBtn");
        string about = Engine.Show("UIAbout");
        Assert.Contains("游戏名称:   蓝猫奇幻历险记", about);
        Assert.DoesNotContain("版本号", about);
        Game.Click("UIAbout/ImageBg/CloseBtn");
        Assert.False(Game.Open("UIAbout"));

        // A second boot with FirstCharge set and another platform value hides the first-charge
        // button. It also routes more games to the SDK log and adds the version line to About.
        Game.Home("\"FirstCharge\":1", p => p._ePlatfrom = EPlatfrom.EPlatfrom_Andorid_ChinaTelecom);
        Assert.False(Game.Open("UIHome/Panel/ButtonFirstCharge"));
        Game.Click("UIHome/Panel/MoreGameBtn");
        Assert.Contains("SDKMgr.MoreGame", Game.Log.ToString());
        Game.Click("UIHome/Panel/AboutBtn");
        Assert.Contains("版本号:   1.0", Engine.Show("UIAbout"));
        Game.NoExceptions();
    }

    [Fact]
    public void BuySuccessOpensAfterAGoldPurchaseAndClosesOnItsButton()
    {
        Game.Home("\"GameGoldData\":2500");
        Game.Click("UIHome/Panel/StoreBtn");
        Engine.Wait(0.5f);
        Game.Click("UIStore/ImageBg/Left/Goods/SkidsMaskImage/PanelMove/Skids/1");
        Game.Click("UIStore/ImageBg/Right/UseBtn");
        Engine.Wait(0.1f);
        Assert.Contains("购买成功!", Engine.Show("UIBuySuc"));
        // Its close removes only UIBuySuc; the store stays open underneath.
        Game.Click("UIBuySuc/Panel/CloseBtn");
        Assert.False(Game.Open("UIBuySuc"));
        Assert.True(Game.Open("UIStore"));
        Game.NoExceptions();
    }
}
