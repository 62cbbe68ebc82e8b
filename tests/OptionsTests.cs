/*
 * Checks that pausing freezes game time and the bird and mutes music and ski sound, and that
 * resuming restores the player's own muting choices. Those choices, with their button sprites,
 * outlast a reload. The help pages advance one per click after a delay, and completion is saved
 * only at the end. Star, wind, prompt and multiplier keep animating, and the music is one of two
 * clips.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void PauseFreezesAndSilencesThenRestoresThePlayersOwnSettings()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        var music = Play.Find("Music").GetComponent<AudioSource>();
        var ski = s.Player.SkiAudioSource;

        // The same button pauses and resumes; a second click is what restarts the clock.
        Play.Do("click pause");
        float time = Time.time;
        var position = s.Player.transform.position;
        Assert.DoesNotContain("sound:", Play.Do("wait 1"));
        // An unchanged Time.time after a second of frames shows that the game clock stops, not
        // just the bird.
        Assert.Equal(time, Time.time);
        Assert.Equal(position, s.Player.transform.position);
        Assert.True(music.mute && ski.mute);
        // The short wait is needed so that Time.time can move past its frozen value.
        Play.Do("click pause", "wait 0.1");
        Assert.True(Time.time > time);
        Assert.False(music.mute || ski.mute);

        Play.Do("click music");
        Assert.True(music.mute);
        Assert.Equal("music-off", s.GamePlay.MusicBtn.Image.sprite.name);
        // After a pause and resume, music stays muted because the player turned it off; ski sound
        // comes back because only music was switched off.
        Play.Do("click pause", "click pause");
        Assert.True(music.mute);
        Assert.False(ski.mute);
        Play.Do("click sound");
        Assert.True(ski.mute);
        Assert.Equal("sound-off", s.GamePlay.SFXBtn.Image.sprite.name);

        s = Play.Reload();
        Play.Do("click play", "wait 0.1");
        Assert.True(Play.Find("Music").GetComponent<AudioSource>().mute);
        Assert.True(s.Player.SkiAudioSource.mute);
        Assert.Equal("music-off", s.GamePlay.MusicBtn.Image.sprite.name);
        Assert.Equal("sound-off", s.GamePlay.SFXBtn.Image.sprite.name);
    }

    [Fact]
    public void HelpShowsEachPageInTurnAndSavesCompletion()
    {
        var s = Play.Start();
        // Before play starts there is no help button, and the command reports that instead of
        // opening the tutorial.
        Assert.Contains("no help button", Play.Do("click help"));
        Play.Do("click play", "click help");
        var pages = s.Tutorial.Pages;
        Assert.True(pages[0].gameObject.activeInHierarchy);

        // Page 0 was checked already; after each click the tutorial hides, and the next page
        // appears between 2.9 and 3.1 s later.
        for (int i = 1; i < pages.Count; i++)
        {
            Play.Do("wait 0.5", "click page");
            Assert.False(s.Tutorial.gameObject.activeSelf);
            Play.Do("wait 2.9");
            Assert.False(pages[i].gameObject.activeInHierarchy);
            Play.Do("wait 0.2");
            Assert.True(pages[i].gameObject.activeInHierarchy);
        }
        // Nothing is saved until the last page has been clicked through.
        Assert.False(PlayerPrefs.HasKey("Tutorial"));
        Play.Do("wait 0.5", "click page", "wait 3.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.False(s.Tutorial.gameObject.activeSelf);
    }

    [Fact]
    public void DecorationsChangeOverTime()
    {
        var s = Play.Start();
        Play.Do("click play", "wait 0.5");
        var star = Play.Find("Star").transform;
        var wind = Play.Find("Wind").GetComponent<WindZone>();
        var prompt = s.GamePlay.TapToFlap;
        var multiplier = s.GamePlay.ScoreMultiplier.transform;
        // A tuple snapshot whose fields are compared by position as Item1 to Item4 below.
        var before = (star.rotation.eulerAngles, wind.windMain, prompt.localScale.x, multiplier.localPosition);

        Play.Do("wait 0.5");
        Assert.NotEqual(before.Item1, star.rotation.eulerAngles);
        Assert.NotEqual(before.Item2, wind.windMain);
        Assert.InRange(wind.windMain, 1, 2);
        Assert.NotEqual(before.Item3, prompt.localScale.x);
        Assert.InRange(prompt.localScale.x, 0.9f, 1.1f);
        Assert.NotEqual(before.Item4, multiplier.localPosition);
        Assert.Contains(Play.Find("Music").GetComponent<AudioSource>().clip.name, new[] { "jingle", "sleigh-ride" });
    }
}
