using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in is one static player, as the engine is, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on its own PlayerPrefs file, and drives it with typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        GameScenes.Register();
        Player.Begin("MainMenu");
    }

    public void Dispose()
    {
        File.Delete(prefsFile);
    }

    protected static string Do(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands) screen = Player.Execute(command);
        return screen;
    }

    protected static string Text(string name)
    {
        return Player.Find(name).GetComponent<TMP_Text>().text;
    }

    protected static bool Interactable(string name)
    {
        return Player.Find(name).GetComponent<Button>().interactable;
    }

    protected static bool Shown(string name)
    {
        return Player.Find(name).activeInHierarchy;
    }

    protected static string Sprite(string name)
    {
        return Player.Find(name).GetComponent<Image>().sprite.name;
    }
}
