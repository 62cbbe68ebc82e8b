/*
 * Plays coal-hit feedback on the player. When the drop spawner reports a coal item collected, it
 * restarts the feather particles and the collision sound object; other item types are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class PlayerCollision : MonoBehaviour 
{
	
	public CollectableDropSpawner CollectableDropSpawner;
	public ParticleSystem FeatherParticlesCollision;
	public GameObject CoalCollisionSound;

	void Start()
	{
		FeatherParticlesCollision.gameObject.SetActive(false);

		this.CollectableDropSpawner.ItemCollected += onCollectableItemCollected;
	}
	
	void onCollectableItemCollected(Collectable collectable)
	{
		switch (collectable.Type) {
		case CollectableType.Coal:
			// Deactivating, clearing and reactivating restarts the particles from scratch even
			// while an earlier burst is still playing.
			FeatherParticlesCollision.gameObject.SetActive (false);
			FeatherParticlesCollision.Clear ();
			FeatherParticlesCollision.gameObject.SetActive (true);

			//delete old sound otherwise cant play new one so fast instnantly
			CoalCollisionSound.SetActive (false);
			CoalCollisionSound.SetActive (true);
			break;
		default:
			break;
		}
	}
	
	void OnDestroy()
	{
		this.CollectableDropSpawner.ItemCollected -= onCollectableItemCollected;
	}
}
