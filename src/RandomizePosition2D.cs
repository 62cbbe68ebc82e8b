/*
 * Drifts a UI element around its starting local position with smooth Perlin noise.
 */
using UnityEngine;

public class RandomizePosition2D : MonoBehaviour {

    public float PositionOffsetX = 20;
    public float PositionOffsetY = 20;

    [Range(0, 1)]
    public float OffsetMultiplier = 0.5f;
    public float OffsetSpeed = 1f;

    private Vector3 initPos;
    private RectTransform rect;

    // Use this for initialization
    void Start () {

        rect = GetComponent<RectTransform>();

        initPos = rect.localPosition;
    }
	
	// Update is called once per frame
	void Update () {
        // Noise near 0..1 is mapped to about -1..1. x and y sample separate axes of the noise, so
        // they move independently.
        var oX = ((Mathf.PerlinNoise(Time.time * OffsetSpeed, 0) - 0.5f) * 2);
        var x = initPos.x + PositionOffsetX * oX;

        var oY = ((Mathf.PerlinNoise(0, Time.time * OffsetSpeed) - 0.5f) * 2);
        var y = initPos.y + PositionOffsetY * oY;

        // The Lerp scales the drift. With offsets of 20 and OffsetMultiplier 0.5, the element
        // strays at most about 10 units.
        rect.localPosition = Vector3.Lerp(initPos, new Vector3(x, y, 0), OffsetMultiplier);
    }
}
