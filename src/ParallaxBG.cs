/*
 * Keeps the background at the camera's x each frame and drives every child ParallaxLayer with the
 * shared speed multiplier and the camera width.
 */
using UnityEngine;

public class ParallaxBG : MonoBehaviour {
	
	public Camera Camera;
	public Camera2d Camera2d;
	private ParallaxLayer[] layers;

	public float SpeedMultiplier = 1;

	void Awake()
	{
		// Layers are gathered once here, so children added later are not updated.
		layers = GetComponentsInChildren<ParallaxLayer>();
	}
	
	void LateUpdate()
	{
		Vector3 pos = transform.position;
		pos.x = Camera.transform.position.x;
		transform.position = pos;

		for(int i = 0; i < layers.Length; i++)
		{
			ParallaxLayer layer = layers[i];
			layer.SpeedMultiplier = SpeedMultiplier;
			layer.UpdateLayer(Camera2d.CameraWidth);
		}
	}
}
