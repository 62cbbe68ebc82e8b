/*
 * Varies the WindZone's main strength over time with Perlin noise.
 */
using UnityEngine;

[RequireComponent(typeof(WindZone))]
public class RandomizeWindSpeed : MonoBehaviour {

    public float SpeedVariation = 1f;
    public float OffsetSpeed = 1f;

    private WindZone windZone;
    private float initialSpeed;

    // Use this for initialization
    void Start () {

        windZone = GetComponent<WindZone>();
        initialSpeed = windZone.windMain;
    }
	
	// Update is called once per frame
	void Update () {
        // The noise is only added, so the strength stays between the starting value and about
        // SpeedVariation above it.
        windZone.windMain = initialSpeed + SpeedVariation * Mathf.PerlinNoise(Time.time * OffsetSpeed, 0);
    }
}
