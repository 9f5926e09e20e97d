using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        typeof(StartController).Assembly.GetTypes();
        string file = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(file, prefs);
        Log = new StringWriter();
        Console.SetOut(Log);
        Engine.Boot(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"), file);
        UnityEngine.Random.InitState(0);
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static bool Open(string path) => GameObject.Find(path) != null;

    public static void Click(string path) => Assert.True(Engine.Click(path), "nothing to press at " + path);

    public static void NoExceptions() => Assert.DoesNotContain("Exception", Log.ToString());
}
