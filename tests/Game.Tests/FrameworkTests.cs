/*
 * Checks UIManager's screen bookkeeping. OpenUI keeps its extra arguments as strings only until
 * the next OpenUI of the same screen, and that reopen reuses the same window object. Closing twice
 * leaves no window and no exception. OpenUICloseOthers removes the home screen, so a later
 * broadcast finds none of its listeners.
 */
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
        // The second close of an already closed window must raise nothing, since NoExceptions
        // scans the whole log.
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
}
