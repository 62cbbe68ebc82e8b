/*
 * On the player's Died event, restarts the death sound and feather particles, flushes the follower
 * chain and hides the player's sprite.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class PlayerDeath : MonoBehaviour 
{
	public ParticleSystem FeatherParticles;

	public GameObject DeathSound;

	Player player;

	void Start()
	{
		FeatherParticles.gameObject.SetActive(false);

		player = GetComponent<Player>();
		player.Died += onDie;
	}

	void onDie(DeathReason deathReason)
	{
		// Turning the object off and on again restarts the sound on each death.
		DeathSound.SetActive (false);
		DeathSound.SetActive (true);

		FeatherParticles.gameObject.SetActive(false);
		FeatherParticles.Clear();
		FeatherParticles.gameObject.SetActive(true);

		player.Follower.FlushFollowers ();
		GetComponent<SpriteRenderer> ().enabled = false;
	}

	void OnDestroy()
	{
		player.Died -= onDie;
	}

}
