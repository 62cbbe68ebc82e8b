/*
 * Keeps Santa at a fixed height and at a fixed horizontal distance from the player, and switches
 * the listed drop spawners on or off through Active.
 */
using System.Collections.Generic;
using UnityEngine;

public class Santa : MonoBehaviour
{
    public Transform Player;
    public AudioSource AudioSource;
    public List<CollectableDropSpawner> DropSpawners;
    public float Height = 16.5f;

    private Vector2 startPosition;
    private Vector2 offset;

    private bool active;

    private void Awake()
    {
        startPosition = transform.position;
        startPosition.y = Height;

        // The horizontal gap is captured once here, and Update keeps it constant.
        offset = (transform.position - Player.position);
    }

    void Update()
    {

        var pos = Player.position;
        pos.x += offset.x;
        pos.y = startPosition.y;

        transform.position = pos;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    public bool Active
    {
        get { return active; }
        set
        {
            active = value;
            
            DropSpawners.ForEach(s =>
            {
                s.Paused = !active;

                if (active)
                {
                    // Activating also restarts each spawner at its first group with a fresh timer.
                    s.SetSpawner(0);
                }
            });
        }
    }
}
