/*
 * Tests the main menu and tutorial by clicking buttons through the Player, then checking the scene
 * name, button states, slide sprites and the prefs file. The GameTest constructor gives each test
 * a fresh prefs file and starts it at MainMenu. Reopening the menu needs Player.Begin.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void ContinueIsLockedUntilAGameHasBeenStarted()
    {
        Assert.Contains("[continueButton] (not interactable)", Player.Screen());
        Do("click continueButton");
        Assert.Equal("MainMenu", Player.SceneName);

        Do("click newGameButton");
        // Reloading the menu shows whether the save flag written by New Game now unlocks Continue.
        Player.Begin("MainMenu");
        Assert.True(Interactable("continueButton"));
    }

    [Fact]
    public void NewGameWipesThePreferencesAndContinueOpensTheBattle()
    {
        // An unrelated key is seeded so the test can see New Game wipe it, leaving only
        // HasSavedGame=1.
        File.WriteAllLines(prefsFile, new[] { "Volume=3" });
        Do("click newGameButton");
        Assert.Equal("BattleScene", Player.SceneName);
        Assert.Equal(new[] { "HasSavedGame=1" }, File.ReadAllLines(prefsFile));

        Player.Begin("MainMenu");
        Do("click continueButton");
        Assert.Equal("BattleScene", Player.SceneName);
    }

    [Fact]
    public void TutorialOpensItsSceneAndQuitEndsTheGame()
    {
        Do("click tutorialButton");
        Assert.Equal("TutorialScene", Player.SceneName);

        Player.Begin("MainMenu");
        // The quit message goes to standard error, so it is captured here; finally restores the
        // writer even if the click throws.
        StringWriter log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(log);
        try
        {
            Do("click quitButton");
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.True(Player.HasQuit);
        Assert.Contains("Game Quit", log.ToString());
    }

    [Fact]
    public void TutorialStepsThroughItsSlidesAndReturnsToTheMenu()
    {
        Do("click tutorialButton");
        Assert.Equal("tutorial_1", Sprite("slideDisplayImage"));
        Assert.False(Interactable("prevButton"));
        // On the first slide Previous is disabled, so clicking it leaves the slide unchanged.
        Do("click prevButton");
        Assert.Equal("tutorial_1", Sprite("slideDisplayImage"));

        Do("click nextButton");
        Assert.Equal("tutorial_2", Sprite("slideDisplayImage"));
        Assert.True(Interactable("prevButton"));
        Do("click prevButton");
        Assert.Equal("tutorial_1", Sprite("slideDisplayImage"));

        // From slide 1, two clicks reach the third and last slide, where Next reads Menu and leads
        // back to MainMenu.
        Do("click nextButton", "click nextButton");
        Assert.Equal("tutorial_3", Sprite("slideDisplayImage"));
        Assert.Equal("Menu", Text("nextButtonLabel"));
        Do("click nextButton");
        Assert.Equal("MainMenu", Player.SceneName);
    }
}
