using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>Boots the game as the example does (StartScreen, then the player loop) on a PlayerPrefs file of its own,
/// and acts through the example's commands.</summary>
public sealed class GameRun : IDisposable
{
    public readonly string PrefsFile;

    public GameRun(string prefsFile = null)
    {
        PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
        PlayerPrefs.StoragePath = PrefsFile;
        Host.Boot("StartScreen");
        for (int i = 0; i < 3600 && Scene == "StartScreen"; i++) Host.Frame();
        Host.Run(2f);
    }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }
    public void Wait(float seconds) { Host.Run(seconds); }
    public string Tap(string target) { string r = Commands.Tap(target); Host.Frame(); return r; }
    public void Key(KeyCode key) { Input.PressKey(key); Host.Frame(); }
    public string Show() { return Commands.Show(); }

    public void Dispose()
    {
        Host.Shutdown();
        DOTween.Clear(true);
    }
}
