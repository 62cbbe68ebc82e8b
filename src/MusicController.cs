/*
 * Each frame, unless Mute is set, plays a random bird sound on the bird's AudioSource, chosen from
 * its Rigidbody2D velocity, but only when that source is not already playing.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

	public GameObject Bird;
	public bool Mute ;

	Rigidbody2D rb;
	AudioSource birdAudioSource;

	public AudioClip happy;
	public AudioClip normal;
	public AudioClip confused;
	public AudioClip scared;
	public AudioClip twerp;
	public AudioClip scream;


	// Use this for initialization
	void Start () {
		rb = Bird.GetComponent<Rigidbody2D> ();
		birdAudioSource = Bird.GetComponent<AudioSource> ();
	}

	void restAudio () {

	}

	void flyingAudio () {
		// When rising faster than 15 but at most 25, Random.Range(0, 3) yields 0, 1 or 2, which
		// play normal, happy and twerp; above 25 it always plays scream.
		if (rb.velocity.y > 15 && rb.velocity.y <= 25 && !birdAudioSource.isPlaying) {
			int randClip = Random.Range (0, 3);
			if (randClip == 1) {
				birdAudioSource.PlayOneShot (happy);
			} else if (randClip == 2) {
				birdAudioSource.PlayOneShot (twerp);
			} else {
				birdAudioSource.PlayOneShot (normal);
			}	
		} else if (rb.velocity.y > 25 && !birdAudioSource.isPlaying) {
			birdAudioSource.PlayOneShot (scream);
		}
	}

	void flyingSlowAudio () {
		// An overall speed below 3 picks scared or confused with equal odds.
		if (rb.velocity.magnitude < 3 && !birdAudioSource.isPlaying) {
			int randClip = Random.Range (0, 2);
			if (randClip == 1) {
				birdAudioSource.PlayOneShot (scared);
			} else {
				birdAudioSource.PlayOneShot (confused);
			}	
		} 
	}

	// Update is called once per frame
	void Update () {
		if (!Mute) {
			flyingAudio ();
			flyingSlowAudio ();
		}
	}
		
}
