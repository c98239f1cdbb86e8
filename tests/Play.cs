using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the start as a player would: taps on what the screen record shows.</summary>
public static class Play
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Start(string folder = null)
    {
        folder = folder ?? NewFolder();
        Player.Start(folder, 1);
        return folder;
    }

    public static string SaveFile(string folder) { return Path.Combine(folder, ".appdata", "bstab.data"); }

    public static GUIEntry Find(string text)
    {
        return GUI.record.LastOrDefault(e => e.text == text);
    }

    public static bool Shows(string text) { return Find(text) != null; }

    public static void Tap(string text)
    {
        GUIEntry e = Find(text);
        Assert.True(e != null, "no \"" + text + "\" on screen:\n" + Player.Screen());
        TapAt(e.rect.x + e.rect.width / 2, e.rect.y + e.rect.height / 2);
    }

    public static void TapAt(float x, float y) { Run("tap {0} {1}", x, y); }

    /// <summary>Swipes from the bottom of the screen to the target's screen position.</summary>
    public static void ThrowAt(Component target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        Run("swipe 480 480 {0} {1} 0.1", p.x, Screen.height - p.y);
    }

    public static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    }

    /// <summary>What the stand-ins print while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter original = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(original); }
        return printed.ToString();
    }

    /// <summary>Starts on a save folder whose saved state the change has set.</summary>
    public static GameStateManager StartWithSaved(Action<GameState> change)
    {
        string folder = Start();
        change(GameStateManager.Instance.currentState);
        GameStateManager.Instance.saveData();
        Start(folder);
        return GameStateManager.Instance;
    }

    public static void Wait(float seconds) { Run("wait {0}", seconds); }

    public static void Run(string format, params object[] args)
    {
        Player.Run(string.Format(CultureInfo.InvariantCulture, format, args));
        Assert.True(Host.exceptions.Count == 0, string.Join("\n", Host.exceptions));
    }
}
