/*
 * Exercises the end of a run: each death reason, with its sound, feather effect and hidden bird,
 * then a delayed panel showing reason, scores, best combo and time, with a higher score saved. A
 * separate check covers time formatting. A rewarded-video request is tied to a death count kept in
 * PlayerPrefs across reloads.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameOverTests
{
    [Theory]
    [InlineData(DeathReason.PresentsDepleted, "SANTA RAN OUT OF PRESENTS!")]
    [InlineData(DeathReason.Crashed, "YOU CRASHED!")]
    public void DeathShowsTheGameOverPanelAndSavesAHigherScore(DeathReason reason, string message)
    {
        // The stored best of 50 must be beaten, so the panel's best score and the saved HighScore
        // both become this run's score.
        var s = Play.Start(("HighScore", 50));
        // Coal is taken out of the way, so that only the reason under test ends the game.
        s.DropSpawner.ItemSpawned += c => { if (c.Type == CollectableType.Coal) c.transform.position = new Vector3(0, 500, 0); };
        Play.Do("click play", "tap");
        Play.DropOnBird(s);
        Play.Do("wait 2.1");
        // Only the Crashed case changes the flight, with a backward velocity of 5; the other case
        // runs on unchanged, and the reason assertion tells the two apart.
        if (reason == DeathReason.Crashed)
            s.Player.Rigidbody2d.velocity = new Vector2(-5, 0);

        // Output captures the console for every frame Until steps (20 s is 1200 frames at 60 per
        // second), so the death sound printed mid-loop is caught.
        string output = Play.Output(() => Play.Until(() => s.Game.State == GameState.GameOver, 20));
        Assert.Equal(reason, s.Player.DeathReason);
        Assert.Contains("sound: death", output);
        Assert.True(Play.Find("DeathFeathers").activeSelf);
        Assert.False(s.Player.GetComponent<SpriteRenderer>().enabled);

        // The panel is still hidden 2.4 s after death but shown by 3.4 s, which pins its delay
        // between the two.
        Play.Do("wait 2.4");
        Assert.False(s.GameOver.gameObject.activeSelf);
        string shown = Play.Do("wait 1", "show");
        Assert.Contains("Reason: \"" + message + "\"", shown);
        Assert.Contains("FinalScore: \"" + StringFormatter.FormatCommas(s.Game.Score) + "\"", shown);
        Assert.Contains("BestScore: \"" + StringFormatter.FormatCommas(s.Game.Score) + "\"", shown);
        Assert.Contains("BestCombo: \"x" + s.Game.HighestCombo + "\"", shown);
        // The cast drops fractions of a second before formatting, so 45.9 s shows as 45secs.
        Assert.Contains("Time: \"" + StringFormatter.FormatTime((int)s.Game.TotalGameTime) + "\"", shown);
        Assert.True(s.Game.Score > 50);
        Assert.Equal(s.Game.Score, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void GameTimeShowsSecondsThenTotalMinutes()
    {
        // Under a minute the seconds get a suffix; from 125 on, the result is minutes and
        // zero-padded seconds, and 3725 gives 62:05 because minutes never roll into hours.
        Assert.Equal("45secs", StringFormatter.FormatTime(45));
        Assert.Equal("2:05", StringFormatter.FormatTime(125));
        Assert.Equal("62:05", StringFormatter.FormatTime(3725));
    }

    [Fact]
    public void ThirdDeathAsksForARewardedVideo()
    {
        var s = Play.Start();
        // Each run clicks play and kills the bird at once, so only the death count changes between
        // reloads.
        Action die = () => { Play.Do("click play"); s.Player.Die(DeathReason.Crashed); };
        Assert.DoesNotContain("advert", Play.Output(die));
        s = Play.Reload();
        Assert.DoesNotContain("advert", Play.Output(die));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerAttempts"));

        // The count survives a restart; a failed advert gives 3 more deaths.
        s = Play.Reload();
        Assert.Contains("advert: rewardedVideo", Play.Output(die));
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerAttempts"));

        // A watched one gives 5.
        PlayerPrefs.SetInt("PlayerAttempts", 1);
        s = Play.Reload();
        // The earlier third death ran without setting a result and gave 3; a Finished result gives
        // 5 instead.
        Advertisement.NextResult = ShowResult.Finished;
        Assert.Contains("advert: rewardedVideo", Play.Output(die));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerAttempts"));
    }
}
