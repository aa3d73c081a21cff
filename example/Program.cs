/*
 * Main boots the game, then reads commands from standard input until the host asks to quit, input
 * ends or a line reads quit, and calls Application.Quit afterwards. Run splits a line on spaces
 * and dispatches on the first word; each input command is followed by exactly one frame so its
 * effect shows before the next line is read.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The engine's host part: boots the game's scenes, then runs the typed commands, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Boot();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Only the listed exception types, which bad arguments or missing objects raise, are
            // printed while the loop goes on; any other exception ends the program.
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is System.Collections.Generic.KeyNotFoundException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                Console.WriteLine(e.Message);
            }
        }
        Application.Quit();
    }

    /// <summary>Runs one command; see the README for the list.</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so extra spaces between words don't matter, and a blank line
        // does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            case "press":
                // With three or more arguments the value is a vector: "press Move 1 -0.5" gives
                // (1, -0.5); "press Jump" gives 1 as a button value, and so does "press Move 1",
                // since a lone second argument is ignored.
                object value = args.Length >= 3 ? new Vector2(Number(args[1]), Number(args[2])) : (object)1f;
                EngineHost.Press(Game.Action(args[0]), value);
                EngineHost.Frame();
                break;
            case "release":
                EngineHost.Release(Game.Action(args[0]));
                EngineHost.Frame();
                break;
            case "key":
                EngineHost.PressKey(Enum.Parse<KeyCode>(args[0]));
                EngineHost.Frame();
                break;
            case "click":
                EngineHost.Click();
                EngineHost.Frame();
                break;
            case "send":
                // Words after the method name are rejoined with single spaces into one string
                // argument; with none, the message is sent with null.
                Game.Find(args[0]).SendMessage(args[1], args.Length > 2 ? string.Join(" ", args.Skip(2)) : null);
                EngineHost.Frame();
                break;
            case "touch":
                EngineHost.Touch(Game.Find(args[0]), Game.Find(args[1]));
                EngineHost.Frame();
                break;
            case "untouch":
                EngineHost.Untouch(Game.Find(args[0]), Game.Find(args[1]));
                EngineHost.Frame();
                break;
            case "wait":
                // Runs the frames itself, one when no count is given, so no extra frame follows.
                EngineHost.RunFrames(args.Length > 0 ? int.Parse(args[0]) : 1);
                break;
            case "load":
                // Scene names can hold spaces, so "load Fase 1" rejoins to "Fase 1".
                UnityEngine.SceneManagement.SceneManager.LoadScene(string.Join(" ", args));
                EngineHost.Frame();
                break;
            case "status":
                Console.WriteLine(Game.Status());
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every machine.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
