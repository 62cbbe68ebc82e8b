/*
 * Assigns one clip from Sounds, chosen at random on Awake, to this GameObject's AudioSource;
 * Sounds must not be empty.
 */
using UnityEngine;

public class RandomSound : MonoBehaviour {


    public AudioClip[] Sounds;

    void Awake() {
        GetComponent<AudioSource>().clip = Sounds[Random.Range(0, Sounds.Length)];
    }
}
