/*
 * Runs one round of play as a scene-wide singleton: the State setter swaps which UI panel is shown
 * and starts or ends a round, while handlers wired in Awake turn player, spawner and power-up
 * events into score, combo and Santa's present capacity. Collected presents raise capacity and add
 * followers, while spawned presents drain it; reaching zero kills the player, and the player's
 * Died event sets GameOver. While Playing, followers are banked for points once no present has
 * been collected for PresentMultiplierTimeout seconds. Score only changes while Playing, so after
 * GameOver the final score is frozen and saved as the high score if it beats the stored one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class Game : MonoBehaviour {
	public event System.Action<GameState> StateChanged;
	public event System.Action ScoreChanged;
	public event System.Action Banked;

	public float PresentMultiplierTimeout = 2;
	public int PresentBankBonus = 100;
	public int FlightTimeBonusMultiplier = 100;
	public float NegativeImpulse = 10;

	private GameState state;

	public CollectableDropSpawner CollectableSpawner;
	public CollectableSkySpawner CollectableSkySpawner;
	public PowerUpSpawner PowerUpSpawner;
	public AudioManager AudioManager;
	public GameOver GameOverUI;
	public GameMenu GameMenuUI;
	public GamePlay GamePlayUI;
	public Player Player;
	public Santa Santa;
	public ParallaxBG ParallaxBG;
	public AttractorController AttractorController;
	public EnergyPowerupController EnergyPowerupController;

	private float gameStartTime;

	private static Game instance = null;

	[Header("Santa")]
	public int SantaPresentMaxCapacity = 100;
	public int SantaPresentDepletionRate = 11;

	private int santaPresentCurrentCapacity;

	// for multipliers
	private float presentCollectTime;
	private float flyStartTime;

	public static Game Instance{get{ return instance;}}

	public Attractor Attractor;

	public GameState State{
		set{
			// Setting the current state again does nothing, so the GameOver teardown and its UI
			// coroutine cannot run twice for one death.
			if(state == value)
			{
				print("Game ** Already in state '"+value+"'");
				return;
			}
			// The state is stored before the switch so that the Score setter, which rejects
			// changes outside Playing, accepts the reset to zero below.
			state = value;

			// All panels are hidden first; each case re-enables at most one, and GameOver shows
			// its panel only after a delay.
			GameOverUI.gameObject.SetActive(false);
			GameMenuUI.gameObject.SetActive(false);
			GamePlayUI.gameObject.SetActive(false);

			switch(state)
			{
				case GameState.Menu:
					GameMenuUI.gameObject.SetActive(true);
					Santa.Active = false;
					break;
				case GameState.Playing:
					Score = 0;
					HighestCombo = 0;
					gameStartTime = Time.time;
					flyStartTime = Time.time;
					// This goes through the clamping setter, which would also kill the player if
					// the max were zero or less.
					SantaPresentCurrentCapacity = SantaPresentMaxCapacity;
					presentCollectTime = 0;
					GamePlayUI.gameObject.SetActive(true);
					Player.Activate();
					break;
				// Stopping time is handled by the separate Paused flag; this state only leaves all
				// panels hidden.
				case GameState.Paused:
					break;
				case GameState.GameOver:
					Santa.Active = false;
					// Measured from the moment Playing was last entered.
					TotalGameTime = Time.time - gameStartTime;
					Player.Deactivate();
					// The state is already GameOver here, so Score can no longer change and the
					// saved value is final.
					SaveScore();
					AttractorController.DeActivate();
					EnergyPowerupController.DeActivate();
					StartCoroutine(showGameOverUI());
					break;
			}

			// Listeners are told only after the panels and the per-state work are done.
			if(StateChanged != null)
				StateChanged(state);
		}
		get{ return state; }
	}

	public int SantaPresentCurrentCapacity{
		get{ return santaPresentCurrentCapacity; }
		private set{
			santaPresentCurrentCapacity = value;
			// Clamped to 0..SantaPresentMaxCapacity, and reaching zero also kills the player,
			// which ends the round through onPlayerDied. E.g. capacity 5 with depletion 11 gives
			// -6, stored as 0, and the player dies.
			if(santaPresentCurrentCapacity <= 0)
			{
				santaPresentCurrentCapacity = 0;
				
				// kill the player, no presents
				Player.Die(DeathReason.PresentsDepleted);
			}
			else if(santaPresentCurrentCapacity > SantaPresentMaxCapacity)
				santaPresentCurrentCapacity = SantaPresentMaxCapacity;
		}
	}

	/// <summary>
	/// Largest follower count banked this round; only Bank raises it, and entering Playing resets
	/// it.
	/// </summary>
	public int HighestCombo{ get; private set; }

	public float TotalGameTime{ get; private set; }

	public float GameStartTime{ get{ return gameStartTime; } private set{ gameStartTime = value; } }

	/// <summary>
	/// Reads Time.time live, so it keeps counting after GameOver.
	/// </summary>
	public float CurrentGameTime{get{ return Time.time - GameStartTime;}}

	void Awake()
	{
		instance = this;

		Application.targetFrameRate = 60;
		
		Player.Interacted += onPlayerInteracted;
		Player.FlyingStarted += onPlayerFlyingStarted;
		Player.FlyingEnded += onPlayerFlyingEnded;
		Player.Died += onPlayerDied;

		State = GameState.Menu;

		// Disables 2D physics contacts between each pair of layers 11, 12 and 13.
		Physics2D.IgnoreLayerCollision(11, 12);
		Physics2D.IgnoreLayerCollision(11, 13);
		Physics2D.IgnoreLayerCollision(12, 13);
		
		// The drop and sky spawners share one collection handler; only the drop spawner's spawns
		// drain capacity.
		CollectableSpawner.ItemSpawned += onItemSpawned;
		CollectableSpawner.ItemCollected += onCollectableItemCollected;
		CollectableSkySpawner.ItemCollected += onCollectableItemCollected;
		PowerUpSpawner.ItemCollected += onPowerUpItemCollected;
	}

	void onPlayerInteracted()
	{
		// The first interaction makes Santa active; Menu and GameOver set him inactive again.
		Santa.Active = true;
	}

	void onPowerUpItemCollected(Collectable collectable)
	{
		switch (collectable.Type) 
		{
			case CollectableType.AttractorPowerUp:
				AttractorController.Activate();
				break;
			case CollectableType.EnergyPowerUp:
				EnergyPowerupController.Activate();
				break;
		}
	}

	void onItemSpawned(Collectable collectable)
	{
		// Spawns outside Playing cost nothing; each red or green present spawned costs
		// SantaPresentDepletionRate capacity, 11 by default.
		if(State != GameState.Playing)
			return;

		switch(collectable.Type)
		{
			case CollectableType.PresentRed:
			case CollectableType.PresentGreen:
				SantaPresentCurrentCapacity -= SantaPresentDepletionRate;
				break;
		}
	}

	void onPlayerFlyingStarted()
	{
		if(State != GameState.Playing)
			return;
		
		flyStartTime = Time.time;
	}

	void onPlayerFlyingEnded()
	{
		if(State != GameState.Playing)
			return;

		// Flight time becomes points: 1.5 s in the air with the default multiplier 100 gives
		// RoundToInt(150) = 150.
		float duration = Time.time - flyStartTime;

		Score += Mathf.RoundToInt(duration * FlightTimeBonusMultiplier);
	}

	public void Bank()
	{
		// Points grow with the follower count: 3 followers at PresentBankBonus 100 give 2*3*100 =
		// 600, and capacity rises by 3, capped at the max.
		int followers = Player.Follower.TotalFollowers;

		if(followers > HighestCombo)
		{
			HighestCombo = followers;
		}
		Score += 2 * followers * PresentBankBonus;

		SantaPresentCurrentCapacity += followers;

		// reset to 0
		Player.Follower.Clear();

		// tell everyone!
		if(Banked != null)
			Banked();
	}

	/// <summary>
	/// Each present resets the bank timeout and adds 1 capacity, a follower and 100 points; coal
	/// knocks the player back along negative x by NegativeImpulse and flushes the followers without
	/// banking them.
	/// </summary>
	void onCollectableItemCollected(Collectable collectable)
	{
		switch(collectable.Type)
		{
			case CollectableType.PresentRed:
				case CollectableType.PresentGreen:
				presentCollectTime = Time.time;

				SantaPresentCurrentCapacity++;

				Player.Follower.AddFollower(collectable.Type);

				Score += 100;
				break;

			case CollectableType.Coal:
				Player.Rigidbody2d.AddForce(-Vector2.right * NegativeImpulse, ForceMode2D.Impulse);
				Player.Follower.FlushFollowers();

				break;
		}
	}

	void onPlayerDied(DeathReason deathReason)
	{
		State = GameState.GameOver;
	}

	IEnumerator showGameOverUI()
	{
		// WaitForSeconds runs on scaled time, so while timeScale is 0 the panel stays hidden.
		yield return new WaitForSeconds(2.5f);
		
		GameOverUI.gameObject.SetActive(true);
	}

	public bool CanCollect()
	{
		return State == GameState.Playing;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Auto-bank: with timeout 2 and the last present at t=10, Bank runs on the first frame at
		// t>=12, but only if followers exist. presentCollectTime restarts at 0 each round.
		if(State == GameState.Playing)
		{
			float time = Time.time;
			if(time - presentCollectTime >= PresentMultiplierTimeout && Player.Follower.Followers.Count > 0)
			{
				// timed out!
				// empty the follower array!
				Bank();
			}
		}

		// Maps the player's x speed to 0..1 for the background: 50 gives 0.5, 150 gives 1, and a
		// negative speed gives 0. This runs in every state.
		float speedMult = Player.Rigidbody2d.velocity.x / 100;

		if(speedMult < 0)
			speedMult = 0;
		else if(speedMult > 1)
			speedMult = 1;

		ParallaxBG.SpeedMultiplier = speedMult;
	}

	public void SaveScore()
	{
		// A missing key counts as 0, so a score of 0 is never written.
		int hs = 0;
		if(PlayerPrefs.HasKey("HighScore"))
		{
			hs = PlayerPrefs.GetInt("HighScore");
		}

		if(Score > hs)
		{
			PlayerPrefs.SetInt("HighScore", Score);
		}
	}

	bool paused;
	public bool Paused
	{
		set{ 
			paused = value; 
			// A timeScale of 0 freezes scaled time and physics, and 1 resumes them.
			Time.timeScale = paused ? 0 : 1;

			toggleAudio();
		}
		get{return paused;}
	}

	bool musicWasPlaying;
	bool sfxWasPlaying;
	/// <summary>
	/// Pausing remembers the current music and SFX flags and turns them off; unpausing writes back
	/// whatever the last pause remembered.
	/// </summary>
	void toggleAudio()
	{

		if(Paused)
		{
			musicWasPlaying = AudioManager.MusicEnabled;
			sfxWasPlaying = AudioManager.SFXEnabled;
			if(musicWasPlaying)
				AudioManager.MusicEnabled = false;
			if(sfxWasPlaying)
				AudioManager.SFXEnabled = false;
		}
		else
		{
			AudioManager.MusicEnabled = musicWasPlaying;
			AudioManager.SFXEnabled = sfxWasPlaying;
		}
	}

	private int score;
	public int Score 
	{
		get
		{
			return score;
		}

		private set
		{
			// Equal values, and any change made outside Playing, are dropped without raising
			// ScoreChanged.
			if(score == value)
				return;

			if(State != GameState.Playing)
				return;

			score = value;

			if(ScoreChanged != null)
				ScoreChanged();
		}
	}

	void OnDestroy()
	{
		// Removes each handler added in Awake so the other objects stop calling into this
		// destroyed Game.
		Player.Interacted -= onPlayerInteracted;
		Player.FlyingStarted -= onPlayerFlyingStarted;
		Player.FlyingEnded -= onPlayerFlyingEnded;
		Player.Died -= onPlayerDied;
		
		CollectableSpawner.ItemSpawned -= onItemSpawned;
		CollectableSpawner.ItemCollected -= onCollectableItemCollected;
		CollectableSkySpawner.ItemCollected -= onCollectableItemCollected;
		PowerUpSpawner.ItemCollected -= onPowerUpItemCollected;
	}
}
