/*
 * Places an object on the ground just past the right edge of the camera view.
 */
using UnityEngine;

public class TerrainSpawner : MonoBehaviour {

    public float zPos;
    public Camera2d Camera2d;

    public void Spawn(GameObject go)
    {
        Spawn(go, 0.5f, true);
    }

    public void Spawn(GameObject go, float offset, bool rotate = true)
    {
        var point = new Vector3(Camera2d.transform.position.x + Camera2d.CameraWidth * 0.5f + 1, 10, 0);
        
        // Casts 100 units down from y 10 against layer 8 only. On a miss, the object is left
        // untouched.
        var hit = Physics2D.Raycast(point, Vector2.down, 100, 1 << 8);

        if (hit.collider != null)
        {
            point = new Vector3(hit.point.x, hit.point.y + offset, zPos);
            var normal = hit.normal;

            go.transform.position = point;

            if (rotate)
            {
                // Turns the object so its up axis follows the surface normal. A normal of (0,1)
                // gives 0 degrees, and a normal pointing up and right at 45 degrees gives -45.
                go.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg - 90);
            }
        }
    }

}
