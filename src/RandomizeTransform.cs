/*
 * Wobbles an object's rotation around its starting angles using Perlin noise.
 */
using UnityEngine;

public class RandomizeTransform : MonoBehaviour {

    public Vector3 initialRotation;

    public float RotationScaleX = 360;
    public float RotationScaleY = 360;
    public float RotationScaleZ = 360;
    public float OffsetSpeed = 1f;

    // Use this for initialization
    void Start () {
        // Replaces any value set on the public field with the current rotation.
        initialRotation = transform.rotation.eulerAngles;
    }
	
	// Update is called once per frame
	void Update () {
        // Each axis samples the noise along a different line, so the three angles vary separately.
        // With a scale of 360, each angle swings up to about 360 degrees either way.
        var oX = ((Mathf.PerlinNoise(Time.time * OffsetSpeed, 0) - 0.5f) * 2);
        var rotX = RotationScaleX * oX;

        var oY = ((Mathf.PerlinNoise(0, Time.time * OffsetSpeed) - 0.5f) * 2);
        var rotY = RotationScaleY * oY;

        var oZ = ((Mathf.PerlinNoise(Time.time * OffsetSpeed, Time.time * OffsetSpeed) - 0.5f) * 2);
        var rotZ = RotationScaleZ * oZ;

        transform.rotation = Quaternion.Euler(initialRotation + new Vector3(rotX, rotY, rotZ));
    }
}
