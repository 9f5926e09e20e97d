using ObreFen;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void ScreensKeepTheirParamsAsStringsUntilTheNextOpen()
    {
        Game.Home();
        UIManager ui = UIManager.Instance;
        ui.OpenUI(EnumUIType.UIWindow, EnumUIType.UIHome, 2, 1);
        GameObject window = GameObject.Find("UIWindow");
        Assert.NotNull(window);
        Assert.Equal(new[] { "UIHome", "2", "1" }, ui.GetParamsList());
        Assert.False(ui.UIDicIsHave());

        ui.OpenUI(EnumUIType.UIWindow);
        Assert.Same(window, GameObject.Find("UIWindow"));
        Assert.Empty(ui.GetParamsList());

        ui.CloseUI(EnumUIType.UIWindow);
        ui.CloseUI(EnumUIType.UIWindow);
        Assert.Null(GameObject.Find("UIWindow"));
        Assert.True(ui.UIDicIsHave());
        Game.NoExceptions();
    }

    [Fact]
    public void OpeningAloneClosesTheOthersAndReleasesTheirListeners()
    {
        Game.Home();
        UIManager.Instance.OpenUICloseOthers(EnumUIType.UIWindow, EnumUIType.UIHome, 1, 1);
        Assert.False(Game.Open("UIHome"));
        Assert.True(Game.Open("UIWindow/Panel/Content"));
        // UIHome's listener finds UIHome by name: after its OnRelease it must not be called any more
        NotificationCenter.Get().PostDispatchEvent((uint)MyUIMsgID.eMsgUIFirstChargeMessage);
        Engine.Wait(0.2f);
        Game.NoExceptions();
    }

    [Fact]
    public void ConfigTablesAreReadFromResources()
    {
        Game.Boot();
        JsonConfigManager config = JsonConfigManager.Instance;
        Assert.Equal(5, config.roleInfo().Count);
        Assert.Equal(config.playerLevelInfo()[3]["exp"].ToString(), config.playerLevelInfo()["4.0"]["exp"].ToString());
        Assert.Equal(3, config.taskID(1).Count);
        int.Parse(config.task(1)[0]["target"].ToString());
    }

    [Fact]
    public void GoldAndJewelsAddUpAndPersist()
    {
        Game.Boot("{\"GameGoldData\":50}");
        Singleton<EntityMgr>.Instance.createPlayer();
        Player player = Singleton<EntityMgr>.Instance.getPlayer();
        Assert.Equal(50, player.m_nGameGoldCount);
        player.SetGameGoldCount(100);
        player.SetGameGoldCount(-30);
        player.SetGameJewelCount(12);
        Assert.Equal(120, player.m_nGameGoldCount);

        Singleton<EntityMgr>.Instance.createPlayer();
        Player again = Singleton<EntityMgr>.Instance.getPlayer();
        Assert.NotSame(player, again);
        Assert.Equal(120, again.m_nGameGoldCount);
        Assert.Equal(12, again.m_nGameJewelCount);
        Assert.Equal(1, again.GetMechaLevel(2));
        Assert.Equal(1, again.GetGameRoleLocked(0));
    }
}
