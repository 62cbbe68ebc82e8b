using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
    [Fact]
    public void TapFlapsForEnergyAndHoldDives()
    {
        var s = Play.Start();
        var body = s.Player.Rigidbody2d;
        Play.Do("click play");

        Play.Do("tap");
        Assert.InRange(body.velocity.y, 16, 19);
        Assert.InRange(s.Player.FlapEnergy, 0.66f, 0.68f);
        Play.Do("wait 1");
        Assert.InRange(s.Player.FlapEnergy, 0.74f, 0.76f);

        s.Input.OnPointerDown(null);
        Engine.Run(0.5f);
        Assert.Equal("Dive", s.Player.GetComponent<Animator>().Trigger);
        Assert.True(body.velocity.y < -5);
        s.Input.OnPointerUp(null);
        Engine.Step();
        Assert.Equal("Fly", s.Player.GetComponent<Animator>().Trigger);

        // Below the energy that a flap needs, a tap does not lift the bird.
        s.Player.FlapEnergy = 0.05f;
        Play.Do("tap");
        Assert.True(body.velocity.y < 1);
        Assert.InRange(s.Player.FlapEnergy, 0.05f, 0.06f);
    }

    [Fact]
    public void PromptsLeadThroughTheFirstFlight()
    {
        var s = Play.Start();
        bool landed = false;
        s.Player.FlyingEnded += () => landed = true;
        Play.Do("click play", "tap");
        Assert.False(s.GamePlay.TapToFlap.gameObject.activeSelf);
        Assert.False(s.GamePlay.HoldToDive.gameObject.activeSelf);

        Play.Do("wait 1");
        Assert.True(s.GamePlay.HoldToDive.gameObject.activeSelf);

        Play.Until(() => landed, 10);
        Assert.False(s.GamePlay.HoldToDive.gameObject.activeSelf);
        Assert.True(s.GamePlay.ReleaseToFly.gameObject.activeSelf);
        Play.Do("wait 0.55");
        Assert.False(s.GamePlay.ReleaseToFly.gameObject.activeSelf);
    }

    [Fact]
    public void LandingPaysTheSecondsAirborneAndSkis()
    {
        var s = Play.Start();
        float takeOff = 0;
        int scoreBefore = 0, bonus = -1;
        s.Player.FlyingStarted += () => takeOff = Time.time;
        s.Game.ScoreChanged += () => { bonus = s.Game.Score - scoreBefore; scoreBefore = s.Game.Score; };
        var ski = s.Player.SkiAudioSource;
        var trail = Play.Find("SnowTrail").GetComponent<ParticleSystem>().emission;

        // The first flight: from the start of play to the first touch of the hills.
        bool landed = false;
        s.Player.FlyingEnded += () => landed = true;
        float start = Time.time;
        Play.Do("click play", "tap");
        Play.Until(() => landed, 10);
        Assert.Equal(Mathf.RoundToInt((Time.time - start) * 100), bonus);
        Assert.Equal(0.15f, ski.volume);
        Assert.True(trail.rateOverDistanceMultiplier > 0);

        // Energy comes back on the ground: in the air alone, 1 s gives back 0.075.
        s.Player.FlapEnergy = 0;
        Play.Until(() => s.Player.FlapEnergy > 0.2f, 1);

        // A flap off the ground: silent in the air, paid on landing.
        Play.Do("tap", "wait 0.3");
        Assert.Equal(0, ski.volume);
        landed = false;
        Play.Until(() => landed, 10);
        Assert.Equal(Mathf.RoundToInt((Time.time - takeOff) * 100), bonus);
    }

    [Fact]
    public void HillsAreLaidAheadAndRecycledBehind()
    {
        var s = Play.Start();
        Play.Do("click play", "tap", "wait 6");
        var camera = s.Camera2d.transform.position;
        Assert.Equal(s.Player.transform.position.x, camera.x, 3);
        float left = camera.x - s.Camera2d.CameraWidth / 2, right = camera.x + s.Camera2d.CameraWidth / 2;

        var columns = Engine.Objects.Where(go => go.name == "TerrainColumn(Clone)" && go.activeInHierarchy).ToList();
        Assert.InRange(columns.Min(c => c.transform.position.x), left - 3.5f, left);
        Assert.InRange(columns.Max(c => c.transform.position.x), right, right + 3.5f);

        // Each column's outline goes round its corners without crossing itself.
        foreach (var column in columns)
        {
            var points = column.GetComponent<PolygonCollider2D>().points;
            var vertices = column.GetComponent<MeshFilter>().mesh.vertices;
            for (int i = 0; i < 4; i++)
                Assert.Equal((Vector2)vertices[i], points[i]);
        }

        // Props stand on the slopes.
        var props = Play.Find("Props").transform;
        int standing = 0;
        for (int i = 0; i < props.childCount; i++)
        {
            var prop = props.GetChild(i);
            if (!prop.gameObject.activeSelf)
                continue;
            var ground = Physics2D.Raycast(new Vector2(prop.position.x, 10), Vector2.down, 100, 1 << 8);
            Assert.Equal(ground.point.y - 0.03f, prop.position.y, 2);
            standing++;
        }
        Assert.True(standing > 0);

        // The parallax layers scroll while the bird moves.
        var layer = Play.Find("Mountains").transform.GetChild(0);
        float x = layer.localPosition.x;
        Engine.Run(0.5f);
        Assert.True(layer.localPosition.x < x);
    }

    [Fact]
    public void BirdVoiceFollowsItsFlight()
    {
        var s = Play.Start();
        var body = s.Player.Rigidbody2d;
        var voice = s.Player.GetComponent<MusicController>();

        // A flap from level flight rises faster than 15; stopped at game over, the bird is scared.
        Assert.Matches("sound: (happy|twerp|normal)", Play.Do("click play", "tap", "wait 1"));
        Assert.Matches("sound: (scared|confused)", Play.Do("wait 20"));

        // No flap rises faster than 25: far below the hills, the test sets the speed; a clip lasts 1 s.
        body.transform.position = new Vector3(0, -60, 0);
        body.velocity = new Vector2(0, 30);
        Assert.Contains("sound: scream", Play.Do("wait 1.2"));

        voice.Mute = true;
        Assert.DoesNotContain("sound:", Play.Do("wait 2"));
    }
}
