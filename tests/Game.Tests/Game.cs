using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the engine stand-in as the host does, with a fresh PlayerPrefs file, and keeps what the game logs.
static class Game
{
    public static StringWriter Log;

    public static void Boot(string prefs = "{}")
    {
        // Touches every type of the game assembly so that it is loaded before the engine boots.
        typeof(StartController).Assembly.GetTypes();
        // A new file per boot keeps one test's saved prefs out of the next test.
        string file = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, prefs);
        Log = new StringWriter();
        // NoExceptions searches this captured output.
        Console.SetOut(Log);
        Engine.Boot(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"), file);
        // A fixed seed makes random picks, such as the blessing type, repeat on every run.
        UnityEngine.Random.InitState(0);
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // A returning player's save (plus the given prefs keys) in scene Play: the home screen, or the run when UIBlessing's
    // restart flag is set. setup runs on the Player before the scene loads.
    static void Play(string prefs, Action<Player> setup)
    {
        // An empty prefs adds no comma. For example, "GameGoldData":10 gives
        // {"FIRSTGAME":1,"Help":1,"Cartoon":1,"GameGoldData":10}.
        Boot("{\"FIRSTGAME\":1,\"Help\":1,\"Cartoon\":1" + (prefs == "" ? "" : "," + prefs) + "}");
        ObreFen.Singleton<EntityMgr>.Instance.createPlayer();
        setup?.Invoke(Player);
        Load("Play");
    }

    public static void Home(string prefs = "", Action<Player> setup = null)
    {
        Play(prefs, setup);
        Engine.Wait(0.5f);
        Assert.True(Open("UIHome/Panel"));
    }

    public static void Run(string prefs = "") => Play(prefs, p => p.m_nGameReStart = true);

    public static Player Player => ObreFen.Singleton<EntityMgr>.Instance.getPlayer();

    // A private field of SoundMgr: "_bgm" (the music's AudioSource) or "_sounds" (the sounds by name).
    public static object Sound(string field) =>
        typeof(ObreFen.SoundMgr).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ObreFen.SoundMgr.Instance);

    public static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Open(string path) => GameObject.Find(path) != null;

    public static void Click(string path) => Assert.True(Engine.Click(path), "nothing to press at " + path);

    /// <summary>
    /// Any captured text that contains the word fails the test, whether it is a message or a trace.
    /// </summary>
    public static void NoExceptions() => Assert.DoesNotContain("Exception", Log.ToString());
}
