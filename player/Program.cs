// The start: registers the scenes, loads MainMenu and runs the engine stand-in's loop on commands
// read from standard input, one a line ('#' starts a comment; end of input quits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        string save = "save";
        int seed = 1;
        // Arguments are read in pairs, so an odd last argument is ignored, and an unknown flag is
        // skipped together with the word after it; a seed that is not a whole number makes
        // int.Parse throw.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") save = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        Start(save, seed);
        string line;
        // Reading stops either when Host.running turns false, for example after a quit command, or
        // when ReadLine returns null at the end of input.
        while (Host.running && (line = Console.ReadLine()) != null)
            Run(line);
        // When input runs out while the game is still running, the same quit path as a typed quit
        // command is taken, so Application.Quit is still called and followed by a step.
        if (Host.running) Run("quit");
    }

    /// <summary>Starts the game on a save folder (persistentDataPath) from its main menu.</summary>
    public static void Start(string saveFolder, int seed)
    {
        // The folder is created first so that GetFullPath names a folder that exists; Host.Reset
        // then receives the absolute path and the seed before any scene is registered or loaded.
        Directory.CreateDirectory(saveFolder);
        Host.Reset(Path.GetFullPath(saveFolder), seed);
        Scenes.Register();
        Host.LoadScene("MainMenu");
        // One Host.Step follows the MainMenu load request before Start returns, so a frame has run
        // before the first command is read.
        Host.Step();
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" means one half under any system locale; text
    /// that is not a number throws FormatException.
    /// </summary>
    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs one command: tap, swipe, key, type, wait, screen or quit.</summary>
    public static void Run(string line)
    {
        // A '#' anywhere cuts off the rest of the line, even inside the text of a type command.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // The split is at the first space only, so words[1] keeps its inner spaces, which type and
        // key use through rest.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        // p holds the numeric arguments; a command given too few of them throws
        // IndexOutOfRangeException when p is indexed.
        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            // A blank or comment-only line does nothing and does not advance any frame.
            case "": break;
            case "tap":
                Input.Press(Number(p[0]), Number(p[1]));
                // The press gets a frame of its own before the release at the same point, and 0.04
                // seconds are run afterwards.
                Host.Step();
                Input.Release(Number(p[0]), Number(p[1]));
                Host.Run(0.04f);
                break;
            case "swipe":
                float x1 = Number(p[0]), y1 = Number(p[1]), x2 = Number(p[2]), y2 = Number(p[3]);
                // The swipe takes one step per 0.02 seconds of the given duration, with at least
                // one; for example 0.3 seconds gives frames = 15: a press step, 14 move steps,
                // then the release.
                int frames = Math.Max(1, (int)Math.Round(Number(p[4]) / 0.02f));
                Input.Press(x1, y1);
                Host.Step();
                for (int i = 1; i < frames; i++)
                {
                    // Positions are linear between the two points at i/frames; because i stops at
                    // frames - 1, the end point itself is reached only by the Release call.
                    Input.MoveTo(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
                    Host.Step();
                }
                Input.Release(x2, y2);
                Host.Run(0.04f);
                break;
            case "key":
                // The key name is matched case-insensitively against KeyCode, and an unknown name
                // makes Enum.Parse throw.
                Input.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Host.Run(0.04f);
                break;
            case "type":
                // The whole rest of the line, inner spaces included, is handed to GUI.typed for a
                // single step.
                GUI.typed = rest;
                Host.Step();
                break;
            case "wait":
                Host.Run(Number(p[0]));
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "quit":
                Application.Quit();
                Host.Step();
                break;
            default:
                // An unknown command only prints a message and advances no frame.
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>The last frame's GUI record, the objects with a collider at their screen positions
    /// (GUI coordinates) and the clips playing.</summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        text.AppendFormat("--- screen: {0}, time {1:0.00}, time scale {2}\n", Application.loadedLevelName, Time.time, Time.timeScale);
        List<GUIEntry> record = GUI.record;
        for (int i = 0; i < record.Count; i++)
        {
            // labelWithShadow draws the same text five times; the last one is the text itself.
            if (i + 1 < record.Count && record[i].kind == "label" && record[i + 1].kind == "label" && record[i + 1].text == record[i].text) continue;
            text.AppendLine(record[i].ToString());
        }
        text.AppendLine("--- objects");
        Camera camera = Camera.main;
        // Only colliders in front of the camera (z > 0) whose screen point lies inside the screen
        // are listed.
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
        {
            Collider c = (Collider)o;
            Vector3 p = camera.WorldToScreenPoint(c.transform.position);
            if (p.z > 0 && p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height)
                text.AppendFormat("{0} at ({1:0}, {2:0})\n", c.name, p.x, UnityEngine.Screen.height - p.y);
        }
        text.Append("--- playing:");
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            foreach (string clip in ((AudioSource)o).Playing()) text.Append(" [" + clip + "]");
        text.AppendLine();
        return text.ToString();
    }
}
