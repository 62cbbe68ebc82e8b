/*
 * Checks the scene flow around play: the loading scene handing over to the menu, the saved high
 * score shown with thousands commas, the gameplay panel with its bars, and a retry that rebuilds
 * the scene showing the new high score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingBringsTheMenuAfterAFifthOfASecond()
    {
        Play.Start();
        SceneManager.LoadScene("Loading");
        Engine.Run(0.15f);
        Assert.Equal("Loading", Engine.CurrentScene);

        // The switch happens between 0.15 s and 0.25 s after loading.
        Engine.Run(0.1f);
        Assert.Equal("Scene01", Engine.CurrentScene);
        // One step lets the new scene's objects start before the menu is checked.
        Engine.Step();
        Assert.True(Scene01.Current.Menu.gameObject.activeInHierarchy);
        Assert.Equal(GameState.Menu, Scene01.Current.Game.State);
    }

    [Fact]
    public void MenuShowsTheSavedHighScoreWithCommas()
    {
        // A high score of 12345 is stored before start and shown as 12,345.
        var s = Play.Start(("HighScore", 12345));
        Engine.Run(0.5f);
        Assert.Contains("HighScore: \"12,345\"", Play.Do("show"));

        s = Play.Start();
        Engine.Run(0.5f);
        // With no saved value the menu shows 0.
        Assert.Contains("HighScore: \"0\"", Play.Do("show"));
    }

    [Fact]
    public void PlayShowsTheGameplayPanelWithFullBars()
    {
        var s = Play.Start();
        Play.Do("click play");

        Assert.Equal(GameState.Playing, s.Game.State);
        Assert.False(s.Menu.gameObject.activeInHierarchy);
        Assert.True(s.GamePlay.TapToFlap.gameObject.activeInHierarchy);
        Assert.Equal(0, s.Game.Score);

        Engine.Run(3);
        // Three seconds after play starts, both bars are at least 95% full.
        Assert.InRange(s.GamePlay.FlapBar.Bar.fillAmount, 0.95f, 1);
        Assert.InRange(s.GamePlay.PresentCapacityBar.Bar.fillAmount, 0.95f, 1);
    }

    [Fact]
    public void RetryBringsTheMenuWithTheNewHighScore()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        Play.DropOnBird(s, CollectableType.PresentRed);
        int score = s.Game.Score;
        s.Player.Die(DeathReason.Crashed);
        Play.Do("wait 3");
        // Three seconds after the crash, the run's score is saved as the high score.
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));

        Play.Do("click retry", "wait 0.5");
        // Retry gives a new Scene01 instance instead of reusing the old one.
        Assert.NotSame(s, Scene01.Current);
        Assert.Contains("HighScore: \"" + StringFormatter.FormatCommas(score) + "\"", Play.Do("show"));
    }
}
