using System.Reflection;
using ObreFen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTaskTests
{
    static Player P => Singleton<EntityMgr>.Instance.getPlayer();

    static void Home(string prefs)
    {
        Game.Boot("{\"FIRSTGAME\":1,\"Help\":1,\"Cartoon\":1," + prefs + "}");
        Singleton<EntityMgr>.Instance.createPlayer();
        Game.Load("Play");
        Engine.Wait(0.5f);
        Assert.True(Game.Open("UIHome"));
    }

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    static bool Music(string name)
    {
        var bgm = (AudioSource)typeof(SoundMgr).GetField("_bgm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundMgr.Instance);
        return bgm.isPlaying && bgm.clip.name.EndsWith(name);
    }

    [Fact]
    public void BlessingCostsTenJewelsIsKeptOnThePlayerAndStartsTheRun()
    {
        Home("\"GameJewelData\":10");
        Game.Click("UIHome/Panel/StartBtn");
        Engine.Wait(0.2f);
        Game.Click("UIBlessing/Panel/BuyBtn");
        Engine.Wait(1);
        Assert.Equal(0, P.m_nGameJewelCount);
        Assert.NotEqual(BlessingType.BlessingType_None, P._blessingType);
        int chosen = (int)P._blessingType - 1;
        Assert.Equal(new Color(0.19f, 0.66f, 0.82f, 1f), GameObject.Find("UIBlessing/Panel/Text" + chosen).GetComponent<Text>().color);

        Game.Click("UIBlessing/Panel/BuyBtn");
        Assert.Equal("钻石不足！", Text("UIWindow/Panel/Content"));
        Assert.Equal(0, P.m_nGameJewelCount);
        UIManager.Instance.CloseUI(EnumUIType.UIWindow);

        Game.Click("UIBlessing/Panel/StartBtn");
        Engine.Wait(0.5f);
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Assert.True(Game.Open("UIPlay"));
        Assert.True(Music("music_game"));

        // after a settlement the blessing restarts the run by reloading the scene
        GameObject player = GameObject.Find("Player");
        UIManager.Instance.OpenUI(EnumUIType.UIBlessing, EnumUIType.UISettlement);
        Engine.Wait(0.2f);
        Game.Click("UIBlessing/Panel/StartBtn");
        Engine.Wait(0.5f);
        Assert.True(player == null);
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Assert.False(P.m_nGameReStart);
        Game.NoExceptions();
    }
}
