/*
 * Drives the bird's movement: it idles rightward without gravity until the first press turns
 * physics on. After that, taps flap upward at an energy cost unless InfiniteEnergy is set, and
 * held presses push it along DropDirection. Energy refills over time and while touching terrain,
 * and terrain contacts raise FlyingStarted and FlyingEnded. Any backward motion while active
 * raises Died. Input arrives through HandleMouseDown and HandleMouseUp, which do nothing until
 * Activate is called.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	public Vector2 MinSpeed;
	public Vector2 FlapForce;
	public float MaxHeight = 20;
	public float Speed = 1;
	public float IdleSpeed = 3;
	public float SpeedFriction = 1;
	public Vector2 DropDirection = Vector2.down;

	public float MinRotation = -90;
	public float MaxRotation = 90;
	public float RotationSpeed = 2;
	public float SqrMinVelocity = 1;

	public event System.Action Interacted;
	public event System.Action FlyingStarted;
	public event System.Action FlyingEnded;
	public event System.Action<DeathReason> Died;
	
	public Santa Santa;
	public DeathReason DeathReason;
	public float BoostSpeed = 1;
	public float MinFlapEnergyRequired = 0.1f;
	public float EnergyCostPerFlap = 0.33f;
	public float FlapEnergyRegain = 0.075f;

	public Attractor Attractor;
	public GameObject AttractorPowerUpEffect;

	public GameObject EnergyPowerUpEffect;
	public AudioSource SkiAudioSource;
	public float SkiVolume = 0.15f;

	public float InteractTimerSeconds = 5f;

	public Rigidbody2D Rigidbody2d{
		get;
		private set;
	}
	public BallFollow Follower {get; private set;}

	bool active;
	bool interacted;

	/// <summary>
	/// A press released within 0.175 s counts as a tap and flaps; a longer press only dives.
	/// </summary>
	float dragTime = 0.175f;
	
	void Awake()
	{
		Rigidbody2d = GetComponent<Rigidbody2D>();
		Follower = GetComponent<BallFollow>();

		Attractor.ActiveChanged += onAttractorActiveChanged;
		AttractorPowerUpEffect.gameObject.SetActive(false);
		EnergyPowerUpEffect.gameObject.SetActive(false);
	}

	void onAttractorActiveChanged()
	{
		AttractorPowerUpEffect.gameObject.SetActive(Attractor.Active);
	}

	void Start()
	{
		setIdle();
	}

	void setIdle()
	{
		Rigidbody2d.gravityScale = 0;
		// With gravity at 0, the bird keeps this rightward speed until interact turns gravity on.
		Rigidbody2d.velocity = Vector3.right * IdleSpeed;
	}

	public void Activate()
	{
		tapped = false;
		interacted = false;
		active = true;
	}

	string flyingAnimation;

	void interactTimer()
	{
		interact ();
	}

	/// <summary>
	/// Turns on dynamic physics and gravity; raising Interacted lets Game set Santa active.
	/// </summary>
	void interact()
	{
		interacted = true;
		
		Rigidbody2d.isKinematic = false;
		Rigidbody2d.gravityScale = 1;


		if(Interacted != null)
			Interacted();
	}

	public void Deactivate()
	{
		Rigidbody2d.velocity = Vector2.zero;
		// As a kinematic body with zero velocity the bird stays put, and input is ignored until
		// Activate runs again.
		Rigidbody2d.isKinematic = true;
		
		active = false;
		interacted = false;
	}

	bool mouseDown;

	public void HandleMouseDown()
	{
		if(!active)
			return;

		if(!interacted)
		{
			interact();
		}

		mouseDown = true;


		Vector2 vel = Rigidbody2d.velocity;
		// A press cuts vertical speed to 10% before the dive starts, e.g. y -8 becomes -0.8.
		vel.y *= 0.1f;
		Rigidbody2d.velocity = vel;
		
		// set a timer
		tapTimer = Time.time;
	}

	public void HandleMouseUp()
	{
		if(!active)
			return;

		// stop tracking this touch
		mouseDown = false;

		float time = Time.time;
		if(time - tapTimer < dragTime)
		{
			tapped = true;

			Flap();
		}
	}

	bool tapped;

	float tapTimer;
	
	void Update()
	{

		if(active && interacted)
		{
			// The dive force is applied while a press is held; otherwise the velocity eases toward
			// MinSpeed at rate Time.deltaTime * SpeedFriction.
			if(!tapped && mouseDown)
			{
				// Lerp down to the ground - lerp down to speed X
				Rigidbody2d.AddForce(DropDirection * Speed * Time.deltaTime, ForceMode2D.Impulse);
			}
			
			else
			{
				// Lerp down to the ground - lerp down to speed X
				Rigidbody2d.velocity = Vector2.Lerp(Rigidbody2d.velocity, MinSpeed, Time.deltaTime * SpeedFriction);
			}
		}

		// check for rotation on x axis
		float rotation = Mathf.LerpAngle(Rigidbody2d.rotation, Mathf.Atan2(Rigidbody2d.velocity.y, Rigidbody2d.velocity.x) * Mathf.Rad2Deg, Time.deltaTime * RotationSpeed);
		
		// The nose turns toward the direction of travel, clamped to MinRotation..MaxRotation.
		rotation = Mathf.Clamp(rotation, MinRotation, MaxRotation);
		Rigidbody2d.MoveRotation(rotation);
		
		
		if(transform.position.y > MaxHeight)
		{
			// OUT
			Vector2 v2 = Rigidbody2d.velocity;
			// Above MaxHeight the vertical speed eases toward -0.1, which pulls the bird back
			// down.
			v2.y = Mathf.Lerp(v2.y, -0.1f, 2 * Time.deltaTime);
			Rigidbody2d.velocity = v2;
		}
		
		// Regain is per second, so at 0.075/s going from empty to full takes about 13.3 s.
		FlapEnergy += (FlapEnergyRegain * Time.deltaTime);

		// Any velocity with a negative x part counts, e.g. (-0.1, 5), while a zero velocity
		// normalises to zero and does not. With Game listening, the resulting GameOver deactivates
		// the player.
		if(active)
		{
			// if going backwards - touching the edge, means dead
			if(Vector3.Dot(Rigidbody2d.velocity.normalized, Vector3.right) < 0)
			{
				// die
				Die (DeathReason.Crashed);
			}
		}
		
		// tapped lasts only until the end of the next Update.
		tapped = false;


		if(Attractor.Active)
		{
			AttractorPowerUpEffect.transform.rotation = Quaternion.Inverse (transform.rotation);
		}


		if (InfiniteEnergy) 
		{
			EnergyPowerUpEffect.transform.rotation = Quaternion.Inverse (transform.rotation);
		}
	}

	public void Die(DeathReason deathReason)
	{
		DeathReason = deathReason;
		if(Died != null)
			Died(deathReason);
	}
	
	public void Flap()
	{

		if (InfiniteEnergy || CanFlap) 
		{
			// dampen down velocity y
			Vector2 vel = Rigidbody2d.velocity;
			// Halving the vertical speed first lessens a fall's pull against the FlapForce
			// impulse.
			vel.y *= 0.5f;
			Rigidbody2d.velocity = vel;

			Rigidbody2d.AddForce (FlapForce, ForceMode2D.Impulse);

			// From full energy with the defaults, energy goes 1 to 0.67 to 0.34 to 0.01, after
			// which CanFlap stays false until energy grows back to 0.1.
			if(!InfiniteEnergy)
				FlapEnergy -= EnergyCostPerFlap;
		}
	}

	public bool CanFlap
	{
		get
		{
			return FlapEnergy >= MinFlapEnergyRequired;
		}
	}

	public bool Diving{get{ return mouseDown; }}

	public float FlapEnergy
	{
		get
		{
			return flapEnergy;
		}

		set
		{
			flapEnergy = value;
			// Kept within 0..1.
			if(flapEnergy < 0)
				flapEnergy = 0;
			else
			if(flapEnergy > 1)
				flapEnergy = 1;
		}
	}

	float flapEnergy = 1;

	void OnCollisionStay2D(Collision2D collision)
	{
		// Adds FlapEnergyRegain once per contact callback, without scaling by time.
		if(collision.gameObject.tag == "Terrain")
			FlapEnergy += FlapEnergyRegain;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Terrain")
		{
			// Landing ends a flight, and Game turns its length into bonus points; the ski sound is
			// audible only while touching terrain.
			if(FlyingEnded != null)
				FlyingEnded();


			SkiAudioSource.volume = SkiVolume;
		}
	}
	
	void OnCollisionExit2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Terrain")
		{
			if(FlyingStarted != null)
				FlyingStarted();

			SkiAudioSource.volume = 0f;

		}			
	}

	public bool InfiniteEnergy{
		get{ return infiniteEnergy; }
		set{
			infiniteEnergy = value;

			// Switching this on refills energy, and Flap then costs nothing.
			if(infiniteEnergy)
				FlapEnergy = 1;

			EnergyPowerUpEffect.gameObject.SetActive(infiniteEnergy);
		}
	}
	bool infiniteEnergy;

	void OnDestroy()
	{
		Attractor.ActiveChanged -= onAttractorActiveChanged;
	}
}
