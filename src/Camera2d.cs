/*
 * Follows an active target with an orthographic camera after each frame's updates, framing a
 * padded box that spans 10 units either side of the target horizontally and runs vertically
 * between the target's height and 1. The camera centres on that box and eases its size toward a
 * width- or height-fitting value, then publishes the resulting view size.
 */
using UnityEngine;

public class Camera2d : MonoBehaviour
{
    public Transform target;
    public RectOffset boundingBoxPadding;
    private Camera camera;
    public float minimumOrthographicSize = 8f;
    public float zoomSpeed = 20f;

    public float CameraWidth { get; private set; }
    public float CameraHeight { get; private set; }

    void Awake()
    {
        camera = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        // An inactive target leaves position and size unchanged for the frame.
        if (!target.gameObject.activeInHierarchy)
        {
            return;
        }
        var t = target.position;
        var targetX = t.x - 10;
        var targetXMax = t.x + 10;
        var targetYMin = 1;
        var targetY = t.y;
        // MinMaxRect takes (xmin, ymin, xmax, ymax), so when the target is above 1 the height is
        // negative; this is why Abs is used below.
        var bounds = Rect.MinMaxRect(targetX - boundingBoxPadding.left,
            targetY + boundingBoxPadding.top,
            targetXMax + boundingBoxPadding.right,
            targetYMin - boundingBoxPadding.bottom);
        var boundsCenter = bounds.center;
        var size = camera.orthographicSize;
        var farPointWorld = new Vector3(bounds.x + bounds.width, bounds.y, 0);
        var farPointInView = camera.WorldToViewportPoint(farPointWorld);

        var useY = boundsCenter.y;
        // Raising the centre to the half-height keeps the view's lower edge at or above world y 0.
        if (useY < camera.orthographicSize)
        {
            useY = size;
        }

        transform.position = new Vector3(boundsCenter.x, useY, camera.transform.position.z);
        if (farPointInView.x >= farPointInView.y)
        {
            // With width 20 and aspect 2, size is 5, which the clamp below raises to the minimum
            // of 8.
            size = Mathf.Abs(bounds.width) / camera.aspect / 2f;
        } else
        {
            size = Mathf.Abs(bounds.height) / 2f;
        }

        // Lerp clamps its factor, so once deltaTime times zoomSpeed reaches 1 the size jumps
        // straight to the target.
        camera.orthographicSize = Mathf.Clamp(Mathf.Lerp(camera.orthographicSize, size, Time.deltaTime * zoomSpeed), minimumOrthographicSize, float.PositiveInfinity);



        var aspectRatio = (float)Screen.width / Screen.height;
        CameraHeight = camera.orthographicSize * 2f;
        CameraWidth = CameraHeight * aspectRatio;
    }
}
