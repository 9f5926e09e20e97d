/*
 * Plays the boot sequence from the Start scene for a first-time player and for a returning one,
 * and drives the headless host process through its standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using ObreFen;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerSeesLogoComicAndLoadingThenTheFirstRunStarts()
    {
        // With no saved prefs the logo appears and sound is saved as on. Four seconds in, the
        // comic is open, and paging forward four times and back once marks it as seen.
        Game.Boot();
        Game.Load("Start");
        Engine.Wait(0.5f);
        Assert.True(Game.Open("UILogo/ImageLogo"));
        Assert.Equal(1, PlayerPrefs.GetInt("ISSOUNDON"));

        Engine.Wait(3.5f);
        Assert.True(Game.Open("UICartoon"));
        for (int page = 1; page < 5; page++)
        {
            Game.Click("UICartoon/ImageBg/ButtonRight");
            Engine.Wait(0.5f);
        }
        Game.Click("UICartoon/ImageBg/ButtonLeft");
        Engine.Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Cartoon"));

        // The back button on page 0 closes the comic for the loading screen. Six seconds later the
        // first run is playing with a Player in the scene.
        Game.Click("UICartoon/ImageBg/EnhanceScrollView/0/Back/ButtonBack");
        Assert.True(Game.Open("UILoad"));
        Assert.False(Game.Open("UICartoon"));
        Engine.Wait(6);

        Assert.NotNull(GameObject.Find("Player"));
        Assert.Equal(GameState.Play, GameManager.Instance.m_State);
        Assert.True(Game.Open("UIPlay"));
        Engine.Wait(2);
        Game.NoExceptions();
    }

    [Fact]
    public void ReturningPlayerEndsOnTheHomeScreen()
    {
        // Saved first-game, help and comic flags skip the comic, so loading leads to the Ready
        // state on the home panel, with no Player and the saved 120 gold.
        Game.Boot("{\"FIRSTGAME\":1,\"Help\":1,\"Cartoon\":1,\"GameGoldData\":120}");
        Game.Load("Start");
        Engine.Wait(4);
        Assert.True(Game.Open("UILoad"));
        Engine.Wait(6);

        Assert.Equal(GameState.Ready, GameManager.Instance.m_State);
        Assert.True(Game.Open("UIHome/Panel"));
        Assert.False(Game.Open("Player"));
        Assert.Contains("StartBtn", Engine.Show("UIHome"));
        Assert.Equal(120, ObreFen.Singleton<EntityMgr>.Instance.getPlayer().m_nGameGoldCount);
        Game.NoExceptions();
    }

    [Fact]
    public void TheHostAnswersANonNumberWithItsCommandsAndGoesOn()
    {
        // The prefs path is a new temp file each time, so the host starts from empty saved data.
        // The non-number after wait must print the command list, and the later commands must still
        // run.
        var start = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--prefs", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") },
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        using var host = Process.Start(start);
        host.StandardInput.Write("wait x\nwait 0.5\nshow UILogo\nquit\n");
        // Standard output is read to the end before waiting for exit, so a full pipe cannot block
        // the host.
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.True(host.ExitCode == 0, host.StandardError.ReadToEnd());
        Assert.Contains("commands:", output);
        Assert.Contains("ImageLogo", output);
    }
}
