/*
 * Builds the game's two scenes in code. Register gives the Engine a factory for "Loading", which
 * is one object carrying the Loading script, and a factory for "Scene01", which runs the private
 * constructor and stores the result in Current for the command host. The constructor creates every
 * object, adds the scripts and wires their public fields to one another. It ends by handing Game
 * its spawners, panels and controllers, and AudioManager its sources. Static helpers make the
 * pieces: blank sprites and silent clips of a given size or length, audio sources, child objects,
 * inactive prefabs, and UI text, images, bars and toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code: "Loading", and "Scene01" with every script on the objects
/// that their fields name. Sprites and clips are blank placeholders.
/// </summary>
public class Scene01
{
    /// <summary>
    /// Reassigned each time the Scene01 factory runs, so it refers to the most recently built
    /// scene; it is null until Scene01 is first loaded.
    /// </summary>
    public static Scene01 Current { get; private set; }

    public static void Register()
    {
        Engine.RegisterScene("Loading", () => new GameObject("Loading").AddComponent<Loading>());
        // The assignment expression both records Current and is the value the factory returns.
        Engine.RegisterScene("Scene01", () => Current = new Scene01());
    }

    public readonly Game Game;
    public readonly Player Player;
    public readonly PlayerInput Input;
    public readonly GameMenu Menu;
    public readonly GamePlay GamePlay;
    public readonly GameOver GameOver;
    public readonly Tutorial Tutorial;
    public readonly CollectableDropSpawner DropSpawner;
    public readonly Camera2d Camera2d;

    private Scene01()
    {
        var game = new GameObject("Game");
        Game = game.AddComponent<Game>();
        var audioManager = game.AddComponent<AudioManager>();
        var attractorController = game.AddComponent<AttractorController>();
        var energyController = game.AddComponent<EnergyPowerupController>();
        var adverts = game.AddComponent<GameAdverts>();

        var music = new GameObject("Music");
        // The music source plays on awake and loops; RandomSound is handed two 120-second blank
        // clips.
        var musicSource = audio(music, "music", 120, true);
        musicSource.loop = true;
        music.AddComponent<RandomSound>().Sounds = new[] { clip("jingle", 120), clip("sleigh-ride", 120) };

        // The bird, with everything that hangs on it.
        var bird = new GameObject("Bird");
        // Collectable.OnTriggerEnter2D compares the other collider's tag with "Player", so without
        // this tag nothing could be caught.
        bird.tag = "Player";
        bird.transform.position = new Vector3(0, 12, 0);
        var body = bird.AddComponent<Rigidbody2D>();
        bird.AddComponent<CircleCollider2D>().radius = 0.5f;
        bird.AddComponent<SpriteRenderer>().sprite = sprite("bird", 1, 1);
        bird.AddComponent<Animator>();
        // The voice source has no clip and does not play on awake; it is still listed in
        // AudioManager.SoundEffects, so the sound switch mutes it with the rest.
        var voice = audio(bird, null, 0, false);
        Player = bird.AddComponent<Player>();
        Player.MinSpeed = new Vector2(10, 0);
        Player.FlapForce = new Vector2(0, 18);
        Player.IdleSpeed = 8;
        Player.Speed = 60;
        Player.SpeedFriction = 2;
        var follow = bird.AddComponent<BallFollow>();
        // Follower prefabs sit on layer 11 and get neither a body nor a trigger. BallFollow keys
        // its pools by each prefab's Collectable.Type, so two prefabs of the same type would leave
        // only the last one's pool.
        follow.Prefabs = new List<GameObject> { collectable("FollowerRed", 11, CollectableType.PresentRed, false, false), collectable("FollowerGreen", 11, CollectableType.PresentGreen, false, false) };
        var attractor = bird.AddComponent<Attractor>();
        Player.Attractor = attractor;
        Player.AttractorPowerUpEffect = child(bird, "MagnetEffect", true);
        Player.EnergyPowerUpEffect = child(bird, "EnergyEffect", true);
        // The ski loop plays on awake but starts at volume 0.
        Player.SkiAudioSource = audio(child(bird, "Ski", true), "ski", 2, true);
        Player.SkiAudioSource.loop = true;
        Player.SkiAudioSource.volume = 0;
        bird.AddComponent<PlayerAnimation>().Player = Player;
        var collision = bird.AddComponent<PlayerCollision>();
        collision.FeatherParticlesCollision = child(bird, "CoalFeathers", true).AddComponent<ParticleSystem>();
        // The coal and death sound holders are created inactive while their sources play on awake,
        // so activating a holder is what starts its sound.
        collision.CoalCollisionSound = child(bird, "CoalSound", false);
        var coalSound = audio(collision.CoalCollisionSound, "coal", 0.5f, true);
        var death = bird.AddComponent<PlayerDeath>();
        death.FeatherParticles = child(bird, "DeathFeathers", true).AddComponent<ParticleSystem>();
        death.DeathSound = child(bird, "DeathSound", false);
        var deathSound = audio(death.DeathSound, "death", 1, true);
        bird.AddComponent<SnowTrail>().SnowTrailParticles = child(bird, "SnowTrail", true).AddComponent<ParticleSystem>();
        var voices = bird.AddComponent<MusicController>();
        voices.Bird = bird;
        voices.happy = clip("happy", 1);
        voices.normal = clip("normal", 1);
        voices.confused = clip("confused", 1);
        voices.scared = clip("scared", 1);
        voices.twerp = clip("twerp", 1);
        voices.scream = clip("scream", 1);

        // Santa and the presents he drops.
        var santa = new GameObject("Santa");
        santa.transform.position = new Vector3(15, 16.5f, 0);
        santa.AddComponent<SpriteRenderer>().sprite = sprite("sleigh", 3, 1.5f);
        var bells = audio(santa, "sleigh-bells", 3, true);
        bells.loop = true;
        var santaScript = santa.AddComponent<Santa>();
        // One drop spawner is shared by Santa, PlayerCollision, Game and the effects spawner, so
        // they all see the same drops.
        DropSpawner = new GameObject("Drops").AddComponent<CollectableDropSpawner>();
        santaScript.Player = bird.transform;
        santaScript.AudioSource = bells;
        santaScript.DropSpawners = new List<CollectableDropSpawner> { DropSpawner };
        Player.Santa = santaScript;
        collision.CollectableDropSpawner = DropSpawner;
        // Dropped presents and coal get a body so they can fall. Only the presents get an
        // Attractee, so the magnet never pulls coal.
        var red = collectable("PresentRed", 12, CollectableType.PresentRed, true, true);
        var green = collectable("PresentGreen", 12, CollectableType.PresentGreen, true, true);
        var coal = collectable("Coal", 12, CollectableType.Coal, true, false);
        DropSpawner.Game = Game;
        DropSpawner.DropTransform = santa.transform;
        // The two groups differ only in their prefabs: group 0 drops red and green presents only,
        // and group 1 adds coal.
        DropSpawner.SpawnGroups = new[]
        {
            new SpawnGroup { Id = 0, CollectablePrefabs = new List<GameObject> { red, green }, MinSpawnDelay = 0.5f, MaxSpawnDelay = 1.5f, Duration = 5, Attractor = attractor },
            new SpawnGroup { Id = 1, CollectablePrefabs = new List<GameObject> { red, green, coal }, MinSpawnDelay = 0.5f, MaxSpawnDelay = 1.5f, Duration = 5, Attractor = attractor },
        };

        // Presents that hang in the sky.
        var sky = new GameObject("SkyPresents");
        var skySpawner = sky.AddComponent<CollectableSkySpawner>();
        skySpawner.Game = Game;
        // Sky presents use layer 13, the same layer as the power-ups, and also carry a body and an
        // Attractee.
        skySpawner.CollectablePrefabs = new List<GameObject> { collectable("SkyRed", 13, CollectableType.PresentRed, true, true), collectable("SkyGreen", 13, CollectableType.PresentGreen, true, true) };
        skySpawner.PlayerRB = body;
        skySpawner.Spacing = 1.5f;
        skySpawner.parent = new GameObject("SkyGrid").transform;
        skySpawner.Attractor = attractor;
        var skyFX = sky.AddComponent<CollectedFXSkySpawner>();
        skyFX.CollectableFXPrefab = effect("SkySparkle");
        skyFX.ScorePopGreen = effect("SkyPopGreen");
        skyFX.ScorePopPink = effect("SkyPopPink");

        // The camera follows the bird.
        var cameraObject = new GameObject("Camera");
        // At z -10 the camera sits in front of the props (z 1) and the star (z 5). With
        // orthographicSize 8 the view is 16 units tall, so at the start it spans y 0 to 16 around
        // y 8, with the bird at y 12.
        cameraObject.transform.position = new Vector3(0, 8, -10);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 8;
        Camera2d = cameraObject.AddComponent<Camera2d>();
        Camera2d.target = bird.transform;
        Camera2d.boundingBoxPadding = new RectOffset(2, 2, 2, 2);
        DropSpawner.Camera2d = Camera2d;
        skySpawner.Camera2d = Camera2d;

        // The hills, laid from columns on layer 8, and what stands on them.
        var terrain = new GameObject("Terrain").AddComponent<Terrain2d>();
        terrain.Camera = camera;
        terrain.Camera2d = Camera2d;
        terrain.sx = -20;
        // The column prefab carries a MeshFilter and a PolygonCollider2D, sits on layer 8, and is
        // switched off before it is handed over.
        terrain.EmptyPrefab = new GameObject("TerrainColumn", typeof(MeshFilter), typeof(PolygonCollider2D));
        terrain.EmptyPrefab.layer = 8;
        terrain.EmptyPrefab.SetActive(false);

        var powerUps = new GameObject("PowerUps").AddComponent<PowerUpSpawner>();
        powerUps.Camera2d = Camera2d;
        powerUps.AudioSource = audio(powerUps.gameObject, "power-up", 1, false);
        // Power-up prefabs have neither a body nor an Attractee, so they are caught only by the
        // bird touching their trigger.
        powerUps.AttractorPowerUpPrefab = collectable("MagnetPowerUp", 13, CollectableType.AttractorPowerUp, false, false);
        powerUps.EnergyPowerUpPrefab = collectable("EnergyPowerUp", 13, CollectableType.EnergyPowerUp, false, false);
        powerUps.Terrain = terrain;
        powerUps.Attractor = attractor;
        powerUps.Game = Game;

        var props = new GameObject("Props").AddComponent<BackgroundSpawner>();
        props.Camera2d = Camera2d;
        props.Terrain = terrain;
        props.zPos = 1;
        // Each prop's blank sprite gets its own size, e.g. the tree is 2 wide and 4 tall.
        props.Prefabs = new List<GameObject> { prop("Tree", 2, 4), prop("Rock", 1.5f, 1), prop("Snowman", 1, 2) };

        var background = new GameObject("Background").AddComponent<ParallaxBG>();
        background.Camera = camera;
        background.Camera2d = Camera2d;
        // Mountains have a single sprite, so layer() leaves Randomise false; FarHills has two, so
        // it is randomised.
        layer(background, "Mountains", 2, -20, sprite("mountains", 8, 6));
        layer(background, "FarHills", 5, -10, sprite("hills-a", 8, 3), sprite("hills-b", 8, 3));

        var fx = new GameObject("Effects").AddComponent<CollectedFXSpawner>();
        fx.BallFollow = follow;
        fx.CollectableDropSpawner = DropSpawner;
        fx.CollectableSkySpawner = skySpawner;
        fx.CollectedFX = effect("Sparkle");
        fx.LostFX = effect("Smoke");
        fx.ScorePopGreen = effect("PopGreen");
        fx.ScorePopPink = effect("PopPink");

        var ribbon = new GameObject("Ribbon");
        var ribbonScript = ribbon.AddComponent<PresentRibbon>();
        ribbonScript.LineRenderer = ribbon.AddComponent<LineRenderer>();
        ribbonScript.BallFollow = follow;
        ribbonScript.PlayerTransform = bird.transform;

        // Decorations.
        var wind = new GameObject("Wind");
        wind.AddComponent<WindZone>();
        wind.AddComponent<RandomizeWindSpeed>();
        var star = new GameObject("Star");
        star.transform.position = new Vector3(0, 14, 5);
        star.AddComponent<SpriteRenderer>().sprite = sprite("star", 1, 1);
        star.AddComponent<RandomizeTransform>();

        // The three panels of the interface.
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // Every panel is created inactive, so none of the menu, gameplay or game-over panels shows
        // until something activates it.
        var menu = panel(canvas, "MenuPanel");
        Menu = menu.AddComponent<GameMenu>();
        Menu.Game = Game;
        Menu.HighScoreText = number(menu, "HighScore", "0");
        image(menu, "PlayButton", "play");

        var play = panel(canvas, "GamePlayPanel");
        GamePlay = play.AddComponent<GamePlay>();
        // The tap area is an image with no sprite; Commands.press drives the PlayerInput on it,
        // and this panel's visibility decides whether a tap is accepted.
        var tapArea = image(play, "TapArea", null);
        Input = tapArea.gameObject.AddComponent<PlayerInput>();
        Input.Player = Player;
        GamePlay.Game = Game;
        GamePlay.Player = Player;
        GamePlay.AudioManager = audioManager;
        GamePlay.ScoreTxt = number(play, "Score", "0");
        GamePlay.FlapBar = bar(play, "FlapBar");
        GamePlay.PresentCapacityBar = bar(play, "PresentBar");
        var multiplier = text(play, "Multiplier", "");
        // The multiplier text starts disabled, so "show" leaves it out until it is enabled.
        multiplier.enabled = false;
        multiplier.gameObject.AddComponent<Animator>();
        multiplier.gameObject.AddComponent<RandomizePosition2D>();
        GamePlay.ScoreMultiplier = multiplier.gameObject.AddComponent<ScoreMultiplier>();
        GamePlay.ScoreMultiplier.Game = Game;
        // toggle() names the on sprite "sound-on" and the off sprite "sound-off" from the stem
        // given here.
        GamePlay.SFXBtn = toggle(play, "SoundButton", "sound");
        GamePlay.MusicBtn = toggle(play, "MusicButton", "music");
        image(play, "PauseButton", "pause");
        image(play, "HelpButton", "help");
        GamePlay.TapToFlap = rect(text(play, "TapToFlap", "TAP TO FLAP"));
        var pulse = GamePlay.TapToFlap.gameObject.AddComponent<ScaleAnimation>();
        pulse.MinScale = 0.9f;
        pulse.MaxScale = 1.1f;
        GamePlay.HoldToDive = rect(text(play, "HoldToDive", "HOLD TO DIVE"));
        GamePlay.ReleaseToFly = rect(text(play, "ReleaseToFly", "RELEASE TO FLY"));
        // The tutorial panel is nested in the gameplay panel, so it can be active in the
        // hierarchy, and "click page" accepted, only while gameplay is showing as well.
        var tutorial = panel(play, "Tutorial");
        Tutorial = tutorial.AddComponent<Tutorial>();
        Tutorial.Pages = new List<RectTransform>
        {
            page(tutorial, "Page1", "TAP TO FLAP: EACH FLAP USES ENERGY"),
            page(tutorial, "Page2", "HOLD TO DIVE, RELEASE TO FLY OFF THE HILLS"),
            page(tutorial, "Page3", "CATCH SANTA'S PRESENTS AND AVOID THE COAL"),
        };
        GamePlay.Tutorial = Tutorial;

        var over = panel(canvas, "GameOverPanel");
        GameOver = over.AddComponent<GameOver>();
        GameOver.Game = Game;
        GameOver.CurrentScoreText = number(over, "FinalScore", "0");
        GameOver.HighScoreText = number(over, "BestScore", "0");
        GameOver.DeathReasonTxt = text(over, "Reason", "");
        GameOver.BestComboTxt = number(over, "BestCombo", "0");
        GameOver.BestComboTxt.PreTxt = "x";
        GameOver.GameTimeTxt = number(over, "Time", "0");
        image(over, "RetryButton", "retry");

        // Game gets its references last, after every object it points to has been built and wired.
        Game.CollectableSpawner = DropSpawner;
        Game.CollectableSkySpawner = skySpawner;
        Game.PowerUpSpawner = powerUps;
        Game.AudioManager = audioManager;
        Game.GameOverUI = GameOver;
        Game.GameMenuUI = Menu;
        Game.GamePlayUI = GamePlay;
        Game.Player = Player;
        Game.Santa = santaScript;
        Game.ParallaxBG = background;
        Game.AttractorController = attractorController;
        Game.EnergyPowerupController = energyController;
        Game.Attractor = attractor;
        attractorController.Attractor = attractor;
        energyController.Player = Player;
        adverts.Player = Player;
        audioManager.Music = musicSource;
        // Every source with a sound except the music is listed, together with the clipless voice
        // source, so one SFXEnabled change mutes or unmutes them all; the music is governed by
        // MusicEnabled alone.
        audioManager.SoundEffects = new List<AudioSource> { voice, Player.SkiAudioSource, coalSound, deathSound, bells, powerUps.AudioSource };
    }

    static Sprite sprite(string name, float width, float height)
    {
        return new Sprite(name, new Vector2(width, height));
    }

    static AudioClip clip(string name, float seconds)
    {
        // Mono at 44100 Hz with seconds × 44100 samples, cut to an int, e.g. 0.5 s gives 22050
        // samples, which reads back as length 0.5.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource audio(GameObject go, string clipName, float seconds, bool playOnAwake)
    {
        var source = go.AddComponent<AudioSource>();
        // A null name gives a source with no clip, which Play then skips.
        source.clip = clipName == null ? null : clip(clipName, seconds);
        source.playOnAwake = playOnAwake;
        return source;
    }

    static GameObject child(GameObject parent, string name, bool active)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the child keeps its zero local position and so sits
        // exactly at its parent.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// An inactive prefab of something the bird catches, with a trigger; those that fall or hang have
    /// a body. Followers (layer 11) only trail the bird, so they have no trigger.
    /// </summary>
    static GameObject collectable(string name, int layer, CollectableType type, bool body, bool attractee)
    {
        var go = new GameObject(name);
        go.layer = layer;
        go.AddComponent<SpriteRenderer>().sprite = sprite(name, 1, 1);
        if (body)
            go.AddComponent<Rigidbody2D>();
        // Layer 11 marks followers, which only trail the bird; every other catchable gets a
        // trigger of radius 0.6, slightly larger than the bird's 0.5 collider.
        if (layer != 11)
        {
            var trigger = go.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 0.6f;
        }
        go.AddComponent<Collectable>().Type = type;
        // Attractee requires a Rigidbody2D; every call here that passes attractee true also passes
        // body true, so the body is already present when the Attractee is added.
        if (attractee)
            go.AddComponent<Attractee>();
        // Returned inactive, so the prefab itself never appears.
        go.SetActive(false);
        return go;
    }

    static GameObject effect(string name)
    {
        // Each effect is just an inactive object carrying a ParticleSystem.
        var go = new GameObject(name, typeof(ParticleSystem));
        go.SetActive(false);
        return go;
    }

    static GameObject prop(string name, float width, float height)
    {
        var go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = sprite(name, width, height);
        go.SetActive(false);
        return go;
    }

    static void layer(ParallaxBG background, string name, float speed, float start, params Sprite[] sprites)
    {
        var go = new GameObject(name);
        go.transform.SetParent(background.transform, false);
        var parallax = go.AddComponent<ParallaxLayer>();
        parallax.Sprites = new List<Sprite>(sprites);
        // Randomise is on only when there is more than one sprite to choose from.
        parallax.poolSize = 12;
        parallax.Speed = speed;
        parallax.StartPosition = start;
        parallax.Randomise = sprites.Length > 1;
    }

    static GameObject panel(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.SetActive(false);
        return go;
    }

    static Text text(GameObject parent, string name, string value)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        var text = go.AddComponent<Text>();
        text.text = value;
        return text;
    }

    static NumberText number(GameObject parent, string name, string value)
    {
        return text(parent, name, value).gameObject.AddComponent<NumberText>();
    }

    static RectTransform page(GameObject tutorial, string name, string value)
    {
        var page = rect(text(tutorial, name, value));
        // Each tutorial page starts hidden.
        page.gameObject.SetActive(false);
        return page;
    }

    static RectTransform rect(Component component)
    {
        // The cast holds because text(), image() and panel() always create a RectTransform;
        // passing a component on a plain GameObject would throw InvalidCastException.
        return (RectTransform)component.transform;
    }

    static Image image(GameObject parent, string name, string spriteName)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        var image = go.AddComponent<Image>();
        // A null sprite name leaves the image without a sprite, as with the tap area.
        image.sprite = spriteName == null ? null : sprite(spriteName, 1, 1);
        return image;
    }

    static ProgressBar bar(GameObject parent, string name)
    {
        // A bar is a frame image with a child fill image; the fill starts at 0, so "show" prints
        // "fill 0.00" for it until it is set.
        var bar = image(parent, name, "bar-frame").gameObject.AddComponent<ProgressBar>();
        bar.Bar = image(bar.gameObject, name + "Fill", "bar-fill");
        bar.Bar.fillAmount = 0;
        return bar;
    }

    static ToggleButton toggle(GameObject parent, string name, string spriteName)
    {
        // EnabledSprite is the "-on" sprite already on the image, and DisabledSprite is a separate
        // "-off" sprite.
        var button = image(parent, name, spriteName + "-on").gameObject.AddComponent<ToggleButton>();
        button.Image = button.GetComponent<Image>();
        button.EnabledSprite = button.Image.sprite;
        button.DisabledSprite = sprite(spriteName + "-off", 1, 1);
        return button;
    }
}
