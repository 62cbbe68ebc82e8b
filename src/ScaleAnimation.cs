/*
 * Sets the object's scale on all three axes every frame, bouncing between MinScale and MaxScale at
 * a rate set by Speed.
 */
using UnityEngine;

public class ScaleAnimation : MonoBehaviour {
    public float Speed = 2f;
    public float MinScale = 0.5f;
    public float MaxScale = 0.5f;
    private float scale = 1f;

    void Update () {
        Vector3 v = transform.localScale;
        scale = MinScale + Mathf.PingPong(Time.time * Speed, MaxScale - MinScale);
        v.x = v.y = v.z = scale;
        transform.localScale = v;
    }
}
