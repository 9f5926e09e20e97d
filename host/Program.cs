// The start: a console program that plays the Unity player. It boots the engine stand-in with the build's Resources
// and a PlayerPrefs file, loads scene "Start" and then reads typed commands (see README) until `quit` or the input ends.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

string prefs = "playerprefs.json";
// `i + 1 < args.Length` skips a trailing `--prefs` that has no value. If the flag is given twice,
// the last one wins.
for (int i = 0; i + 1 < args.Length; i++)
    if (args[i] == "--prefs") prefs = args[i + 1];

typeof(StartController).Assembly.GetTypes(); // the game's scripts are found by name when prefabs load
// Resources resolve against the executable's folder. A relative prefs path resolves against the
// current directory.
Engine.Boot(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"), Path.GetFullPath(prefs));
SceneManager.LoadScene("Start");
Engine.Frame();

const string Usage = "commands: click PATH, hold PATH SECONDS, key KEYCODE, tap [X Y], drag X1 Y1 X2 Y2, wait SECONDS, show [PATH], quit";
string line;
// The loop ends when the game requests quit or when ReadLine returns null at the end of input.
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    // Numbers are parsed with the invariant culture, so "0.5" is read the same in every locale.
    // Bad text throws FormatException, which prints the usage.
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    try
    {
        switch (w[0])
        {
            case "click":
                if (w.Length < 2 || !Engine.Click(w[1])) Console.WriteLine("no button or toggle at " + (w.Length < 2 ? "" : w[1]));
                break;
            case "hold":
                if (w.Length < 3) Console.WriteLine("hold PATH SECONDS");
                else if (!Engine.Click(w[1], F(2))) Console.WriteLine("no button or toggle at " + w[1]);
                break;
            case "key":
                if (w.Length > 1 && Enum.TryParse(w[1], true, out KeyCode key)) Engine.Key(key);
                else Console.WriteLine("unknown key");
                break;
            case "tap":
                // `tap` with no coordinates taps the middle of the screen.
                if (w.Length >= 3) Engine.Tap(F(1), F(2)); else Engine.Tap(Screen.width / 2f, Screen.height / 2f);
                break;
            case "drag":
                if (w.Length >= 5) Engine.Drag(F(1), F(2), F(3), F(4)); else Console.WriteLine("drag X1 Y1 X2 Y2");
                break;
            case "wait":
                // With no argument, `wait` lasts one second, which is 60 frames.
                Engine.Wait(w.Length > 1 ? F(1) : 1f);
                break;
            case "show":
                Console.Write(Engine.Show(w.Length > 1 ? w[1] : null));
                break;
            case "quit":
                // Returning from top-level code ends the program.
                return;
            default:
                Console.WriteLine(Usage);
                break;
        }
    }
    catch (FormatException)
    {
        Console.WriteLine(Usage);
    }
}
