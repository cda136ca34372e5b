using System;
using UnityEngine;

/// <summary>
/// The start: registers the game's scenes with the engine's stand-in and plays them from the
/// console, opening on the main menu.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameScenes.Register();
        Player.Run("MainMenu", Console.In, Console.Out);
    }
}
