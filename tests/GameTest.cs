using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots a fresh engine through the example's scenes, with PlayerPrefs in a folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(folder, "playerprefs.json"));
        Game.Boot();
    }

    public void Dispose()
    {
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    /// <summary>The example's commands, one a line.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected static void Level(string scene = "Fase 1") => Run("load " + scene, "wait 2");

    protected static GameObject Player => PlayerManager.Instance.CurrentPlayer;
    protected static PlayerStatus Status => PlayerManager.Instance.CurrentPlayerStatus;
    protected static T Get<T>(string name) => Game.Find(name).GetComponent<T>();
    protected static bool Logged(string text) => EngineHost.Log.Exists(line => line != null && line.Contains(text));
}
