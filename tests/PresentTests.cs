/*
 * Drives a scene through the Play and Engine helpers and checks the present rules: drops from
 * Santa, catching, banking, coal hits, sky presents and the multiplier label. Tests subscribe to
 * spawner and game events (ItemSpawned, ScoreChanged, Banked) before acting, so each callback
 * records capacity and score at the moment the event fires. Assertions then compare those
 * snapshots, which keeps them correct even after later catches change the live values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PresentTests
{
    [Fact]
    public void SantaKeepsAboveTheBirdAndEachPresentCostsCapacity()
    {
        var s = Play.Start();
        var drops = new List<(Collectable item, int capacity, int score, float santa)>();
        var sleigh = Play.Find("Santa").transform;
        // Capacity, score and Santa's x are copied when the item spawns, so the comparisons below
        // see the values before any catch changes them.
        s.DropSpawner.ItemSpawned += c => drops.Add((c, s.Game.SantaPresentCurrentCapacity, s.Game.Score, sleigh.position.x));
        Play.Do("click play", "wait 2");
        // Nothing drops until the first tap, even after two seconds of play.
        Assert.Empty(drops);

        Play.Do("tap", "wait 1");
        var santa = Play.Find("Santa").transform.position;
        // After the tap Santa sits 15 units ahead of the bird at a fixed height of 16.5.
        Assert.Equal(s.Player.transform.position.x + 15, santa.x, 3);
        Assert.Equal(16.5f, santa.y);

        Play.Until(() => drops.Count >= 6, 8);
        // A drop starts at the x Santa had when it spawned.
        Assert.Equal(drops[0].santa, drops[0].item.transform.position.x, 3);
        var groups = s.DropSpawner.SpawnGroups;
        Assert.Contains(drops[0].item.gameObject, groups[0].Pool.AllObjects);
        for (int i = 1; i < drops.Count; i++)
        {
            // Between two drops with no catch, bank or bonus, a present costs 11 and coal nothing.
            if (drops[i].score != drops[i - 1].score)
                continue;
            bool present = drops[i].item.Type != CollectableType.Coal;
            // Worked case: capacity 100 before a present gives 89 after it; before coal it stays
            // 100.
            Assert.Equal(drops[i - 1].capacity - (present ? 11 : 0), drops[i].capacity);
        }

        // The second group follows once the first has run for its Duration.
        Play.Until(() => groups[1].Pool.UsedObjects.Count > 0, 5);
    }

    [Fact]
    public void CatchingAPresentScoresAndAddsAFollower()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        int last = 0, bonus = 0, afterDrop = 0, atCatch = 0;
        s.DropSpawner.ItemSpawned += c => afterDrop = s.Game.SantaPresentCurrentCapacity;
        // Each score change stores its own delta, so bonus always holds the latest award, not the
        // total.
        s.Game.ScoreChanged += () => { bonus = s.Game.Score - last; last = s.Game.Score; atCatch = s.Game.SantaPresentCurrentCapacity; };

        var present = Play.DropOnBird(s, CollectableType.PresentRed);
        Assert.Equal(100, bonus);
        // A catch gives back one capacity point: a spawn that leaves 89 becomes 90 at the catch.
        Assert.Equal(afterDrop + 1, atCatch);
        Assert.False(present.gameObject.activeSelf);
        Assert.Equal(1, s.Player.Follower.TotalFollowers);
        Assert.Equal(1, Play.Active("Sparkle(Clone)"));
        Assert.Equal(1, Play.Active("PopPink(Clone)"));

        // The wait lets the follower settle behind the bird before the ribbon is read.
        Engine.Run(0.3f);
        var ribbon = Play.Find("Ribbon").GetComponent<LineRenderer>();
        var follower = s.Player.Follower.Followers[0];
        Assert.Equal(CollectableType.PresentRed, follower.Type);
        Assert.Equal(2, ribbon.positionCount);
        Assert.Equal(s.Player.transform.position, ribbon.GetPosition(0));
        Assert.Equal(follower.transform.position, ribbon.GetPosition(1));
        // The follower trails the bird at 0.5 to 0.81 units.
        Assert.InRange((follower.transform.position - s.Player.transform.position).magnitude, 0.5f, 0.81f);
        Assert.Contains("Multiplier: \"x1\"", Play.Do("show"));
        Assert.Contains("Score: \"" + StringFormatter.FormatCommas(s.Game.Score) + "\"", Play.Do("show"));
    }

    [Fact]
    public void TwoSecondsAfterTheLastCatchTheComboIsBanked()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        int bonus = 0, last = 0, capacity = 0, refill = 0;
        s.Game.ScoreChanged += () => { bonus = s.Game.Score - last; last = s.Game.Score; capacity = s.Game.SantaPresentCurrentCapacity; };
        s.Game.Banked += () => refill = s.Game.SantaPresentCurrentCapacity - capacity;

        Play.DropOnBird(s);
        Play.DropOnBird(s);
        // The bank timer counts from the last catch, so the time is taken after the second one.
        float caught = Time.time;
        var followers = s.Player.Follower.Followers.ToList();
        Assert.Equal(2, followers.Count);

        Play.Until(() => s.Player.Follower.TotalFollowers == 0, 3);
        // The small margin allows for the step size when the bank lands.
        Assert.InRange(Time.time - caught, 1.99f, 2.02f);
        // The last award is the bank: 400 for a combo of two.
        Assert.Equal(400, bonus);
        // Capacity rises by 2, one for each banked follower, measured against the value noted at
        // the last score change.
        Assert.Equal(2, refill);
        Assert.Equal(2, s.Game.HighestCombo);
        Assert.All(followers, f => Assert.False(f.gameObject.activeSelf));
        // A score pop where each banked follower was.
        Assert.All(followers, f => Assert.Contains(Engine.Objects, go => go.name.StartsWith("Pop") && go.activeSelf && go.transform.position.Equals(f.transform.position)));
    }

    [Fact]
    public void CoalKnocksTheBirdBackAndLosesTheChain()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        // Group 1 is chosen so a coal drop can be waited for.
        s.DropSpawner.SetSpawner(1);
        Collectable coal = null;
        s.DropSpawner.ItemSpawned += c => { if (c.Type == CollectableType.Coal) coal = c; };
        Play.Until(() => coal != null, 10);
        // The coal is held in the air until the bird has a present in tow.
        coal.GetComponent<Rigidbody2D>().gravityScale = 0;
        coal.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Play.DropOnBird(s);
        bool banked = false;
        s.Game.Banked += () => banked = true;
        float speed = s.Player.Rigidbody2d.velocity.x;
        // Putting the coal on the bird makes the next step register the hit.
        coal.transform.position = s.Player.transform.position;

        string output = Play.Do("wait 0.02");
        Assert.Contains("sound: coal", output);
        // A hit either cuts the forward speed by more than 8 or ends the game.
        Assert.True(s.Player.Rigidbody2d.velocity.x < speed - 8 || s.Game.State == GameState.GameOver);
        Assert.Equal(0, s.Player.Follower.TotalFollowers);
        // The chain is lost without banking, so no bank award is paid for the followers.
        Assert.False(banked);
        Assert.Equal(1, Play.Active("Smoke(Clone)"));
        Assert.Equal(1, Play.Active("Sparkle(Clone)"));
        Assert.True(Play.Find("CoalFeathers").activeSelf);
    }

    [Fact]
    public void FastUpwardFlightSpawnsPresentsInTheSky()
    {
        var s = Play.Start();
        // Untapped, the bird keeps the speed it is given; the sky waits 2 s between grids.
        Play.Do("click play", "wait 2.1");
        var body = s.Player.Rigidbody2d;
        body.transform.position = new Vector3(body.transform.position.x, 9.5f, 0);
        body.velocity = new Vector2(16, 16);
        Engine.Step();
        // At y 9.5, fast upward flight places no sky grid.
        Assert.Equal(0, Play.Active("SkyRed(Clone)") + Play.Active("SkyGreen(Clone)"));

        body.transform.position = new Vector3(body.transform.position.x, 6, 0);
        body.velocity = new Vector2(16, 16);
        Engine.Step();
        var sky = Engine.Objects.Where(go => go.name.StartsWith("Sky") && go.name.EndsWith("(Clone)") && go.activeSelf && go.GetComponent<Collectable>() != null).ToList();
        // From y 6 the same velocity places a grid of six presents.
        Assert.Equal(6, sky.Count);
        // The grid is placed more than 4 units ahead of the bird and above y 10.
        Assert.All(sky, p => Assert.True(p.transform.position.x > body.transform.position.x + 4 && p.transform.position.y > 10));

        // A later try in the band that is too low to place a grid leaves the hanging presents where they are.
        var placed = sky[0].transform.position;
        body.velocity = Vector2.zero;
        // Waiting 2.1 s clears the gap between grids, so only the low climb can stop a new one.
        Play.Do("wait 2.1");
        body.velocity = new Vector2(16, 3);
        Engine.Step();
        Assert.Equal(placed, sky[0].transform.position);

        int score = s.Game.Score;
        body.transform.position = sky[0].transform.position;
        body.velocity = Vector2.zero;
        Engine.Step();
        // Flying into a sky present scores 100 and adds a follower, the same as a dropped present.
        Assert.Equal(score + 100, s.Game.Score);
        Assert.Equal(1, s.Player.Follower.TotalFollowers);
    }

    [Fact]
    public void MultiplierShowsAgainForAComboOfTheSameSize()
    {
        var s = Play.Start();
        Play.Do("click play", "wait 0.1");
        var multiplier = s.GamePlay.ScoreMultiplier.GetComponent<UnityEngine.UI.Text>();
        s.GamePlay.ScoreMultiplier.OnScoreChanged(2);
        // A value of 0 hides the label.
        s.GamePlay.ScoreMultiplier.OnScoreChanged(0);
        Assert.False(multiplier.enabled);
        s.GamePlay.ScoreMultiplier.OnScoreChanged(2);
        // Showing 2 again after the reset turns the label back on.
        Assert.True(multiplier.enabled);
        Assert.Equal("x2", multiplier.text);
    }
}
