/*
 * Draws a line from the player through every follower position each LateUpdate. With three
 * followers, the LineRenderer gets four points, the player's first.
 */
using System;
using UnityEngine;

public class PresentRibbon : MonoBehaviour
{

    public LineRenderer LineRenderer;
    public BallFollow BallFollow;
    public Transform PlayerTransform;

    private void LateUpdate()
    {
        Vector3[] followers = BallFollow.Followers.Positions();

        Vector3[] all = new Vector3[followers.Length + 1];
        all[0] = PlayerTransform.position;
        Array.Copy(followers, 0, all, 1, followers.Length);

        LineRenderer.positionCount = all.Length;
        LineRenderer.SetPositions(all);
    }
}
