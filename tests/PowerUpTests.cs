using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests
{
    /// <summary>
    /// Tests both power-ups. The magnet appears on the ground only after a long idle glide;
    /// touching it plays a sound and turns on the attractor, which pulls a distant sky present in
    /// to score; death turns it off. The energy power-up keeps flaps free while it lasts, then ends
    /// on its own or at death.
    /// </summary>
    [Fact]
    public void MagnetPullsSkyPresentsToTheBirdUntilGameOver()
    {
        var s = Play.Start();
        var body = s.Player.Rigidbody2d;
        var attractor = s.Player.Attractor;
        // Without a tap the bird glides above the hills and Santa stays idle.
        Play.Do("click play", "wait 14.5");
        Assert.Equal(0, Play.Active("MagnetPowerUp(Clone)") + Play.Active("EnergyPowerUp(Clone)"));

        // Allows up to 30 s, which is 1800 frames.
        Play.Until(() => Play.Active("MagnetPowerUp(Clone)") > 0, 30);
        var magnet = Play.Find("MagnetPowerUp(Clone)").transform.position;
        var ground = Physics2D.Raycast(new Vector2(magnet.x, 10), Vector2.down, 100, 1 << 8);
        // The ray starts at height 10 and hits only layer 8 (mask 1 << 8); the magnet sits 0.5
        // above that hit point.
        Assert.Equal(ground.point.y + 0.5f, magnet.y, 3);

        body.transform.position = magnet;
        // A 0.02 s wait is about one frame at 60 per second, enough for the pickup.
        Assert.Contains("sound: power-up", Play.Do("wait 0.02"));
        Assert.True(attractor.Active);
        Assert.True(s.Player.AttractorPowerUpEffect.activeSelf);

        body.transform.position = new Vector3(magnet.x, 6, 0);
        body.velocity = new Vector2(15, 14);
        Engine.Step();
        body.velocity = new Vector2(8, 0);
        var present = Engine.Objects.First(go => (go.name == "SkyRed(Clone)" || go.name == "SkyGreen(Clone)") && go.activeSelf);
        // The present starts more than 5 units away yet is gone within 0.6 s, which shows the pull
        // rather than a plain touch.
        Assert.True((present.transform.position - body.transform.position).magnitude > 5);
        int score = s.Game.Score;
        Play.Until(() => !present.activeSelf, 0.6f);
        Assert.True(s.Game.Score >= score + 100);

        s.Player.Die(DeathReason.Crashed);
        Assert.False(attractor.Active);
        Assert.False(s.Player.AttractorPowerUpEffect.activeSelf);
    }

    [Fact]
    public void EnergyPowerUpMakesFlapsFreeForItsDuration()
    {
        var s = Play.Start();
        Play.Do("click play", "tap");
        s.Game.EnergyPowerupController.Activate();
        Assert.True(s.Player.EnergyPowerUpEffect.activeSelf);
        Play.Do("tap", "wait 0.2", "tap", "wait 0.2", "tap");
        // Three taps 0.2 s apart leave energy at exactly 1, so none of them cost anything.
        Assert.Equal(1, s.Player.FlapEnergy);

        Play.Do("wait 10");
        Assert.False(s.Player.InfiniteEnergy);
        Play.Do("tap");
        // Once the power-up has ended, a tap from full energy leaves about 0.67, the normal cost
        // of a flap.
        Assert.InRange(s.Player.FlapEnergy, 0.66f, 0.68f);

        s.Game.EnergyPowerupController.Activate();
        // Death ends the power-up even before its time runs out.
        s.Player.Die(DeathReason.Crashed);
        Assert.False(s.Player.InfiniteEnergy);
        Assert.False(s.Player.EnergyPowerUpEffect.activeSelf);
    }
}
