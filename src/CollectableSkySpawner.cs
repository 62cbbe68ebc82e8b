/*
 * Drops grids of collectables into the sky ahead of a fast, rising player and removes them once
 * they pass off the left of the view. Each frame, LateUpdate checks timing, height and speed and
 * may call Spawn. Spawn moves the shared parent transform to a point ahead along the player's
 * velocity and lays out a grid whose size follows the player's speed. Collecting an item raises
 * ItemCollected before the item is deactivated and returned to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectableSkySpawner : MonoBehaviour
{

    public Game Game;
    public Camera2d Camera2d;
    public List<GameObject> CollectablePrefabs;
    public Rigidbody2D PlayerRB;
    public float SpawnDelay = 2f;
    public float MinPlayerYPosition = 4.25f;
    public float MaxPlayerYPosition = 9f;
    public float MinYPosition = 12f;
    public float MinSpawnVelocity = 10f;
    public float MaxSpawnVelocity = 40f;
    public float MinYVelocity = 2f;
    public float SpawnDistanceMultiplier = 0.5f;
    public float HeightOffset = -1;
    public int MaxXPresents = 6;
    public int MaxYPresents = 5;
    public float Spacing;
    public Transform parent;
    public Attractor Attractor;

    protected GameObjectPool pool;
    public event Action<Collectable> ItemCollected;

    private float lastSpawnTime;

    private void Awake()
    {
        pool = new GameObjectPool(CollectablePrefabs, MaxXPresents * MaxYPresents);
        // Subscribed before Initialise so that the items created up front are also registered with
        // the Attractor and hooked to Collected.
        pool.ItemCreated += onItemCreated;
        pool.Parent = transform;
        pool.Initialise();
    }

    void onItemCreated(GameObject go)
    {
        Attractor.Add(go.GetComponent<Attractee>());

        var col = go.GetComponent<Collectable>();
        col.Collected += onPresentCollected;
        col.Game = Game;
    }
    

    void Spawn()
    {
        // The target is the player's position plus the velocity scaled by SpawnDistanceMultiplier,
        // with HeightOffset added to the vertical velocity before scaling.
        parent.position = PlayerRB.transform.position + new Vector3(PlayerRB.velocity.x, PlayerRB.velocity.y + HeightOffset, parent.position.z) * SpawnDistanceMultiplier;

        if (parent.position.y < MinYPosition)
            return;

        // Grid size grows with speed and is not clamped. At the default MaxSpawnVelocity of 40, a
        // speed of 20 gives 0.5, so a 3 by 2 grid. The minimum speed of 10 gives 1 by 1. Speeds
        // above 40 give more than MaxXPresents by MaxYPresents.
        var relSpeed = PlayerRB.velocity.magnitude / MaxSpawnVelocity;
        spawnGrid((int)(relSpeed * MaxXPresents), (int)(relSpeed * MaxYPresents), Spacing, parent);
        
        lastSpawnTime = Time.time;
    }

    void spawnGrid(int nX, int nY, float spacing, Transform parent)
    {
        // The offsets centre the grid on the parent. With nX 3 and spacing 1, halfSpan.x is 1.5
        // and the columns sit at -1.5, -0.5 and 0.5.
        var halfSpan = new Vector2(nX * spacing * 0.5f, nY * spacing * 0.5f);

        for (int x = 0; x < nX; x++)
        {
            for (int y = 0; y < nY; y++)
            {
                var go = pool.Next();
                go.transform.parent = parent;
                go.transform.localPosition = new Vector3(x * spacing - halfSpan.x, y * spacing - halfSpan.y, 0);
                // Handed back to the spawner where it stands, so the next move of the grid parent
                // leaves it hanging there.
                go.transform.parent = transform;
                go.transform.rotation = Quaternion.identity;
                go.SetActive(true);
                var rb = go.GetComponent<Rigidbody2D>();
                rb.gravityScale = 1;
                // Without an active attractor, items are static and hang in place. While it is
                // active, they are dynamic with gravity scale 1.
                rb.bodyType = Attractor.Active ? RigidbodyType2D.Dynamic : RigidbodyType2D.Static;
            }
        }
    }

    protected void onPresentCollected(Collectable pc)
    {
        // Listeners run while the item is still active, before it is deactivated and returned.
        if (ItemCollected != null)
            ItemCollected(pc);

        collect(pc.gameObject);
    }

    void collect(GameObject go)
    {
        go.SetActive(false);
        pool.Return(go);
    }

    void LateUpdate()
    {
        var playerY = PlayerRB.transform.position.y;

        // All four checks must pass: the delay has elapsed, the player's height is strictly
        // between the two limits, overall speed is above MinSpawnVelocity, and upward speed is
        // above MinYVelocity.
        if (Time.time - lastSpawnTime > SpawnDelay && playerY > MinPlayerYPosition && playerY < MaxPlayerYPosition)
        {
            if (PlayerRB.velocity.magnitude > MinSpawnVelocity)
            {
                if (PlayerRB.velocity.y > MinYVelocity)
                {
                    Spawn();
                }
            }
        }

        for (var i = 0; i < pool.UsedObjects.Count; i++)
        {
            var pc = pool.UsedObjects[i];
            var cameraLeft = Camera2d.transform.position.x - Camera2d.CameraWidth * 0.5f;

            if (pc.transform.position.x < cameraLeft - 1)
            {
                collect(pc);
            }
        }
    }

    private void OnDestroy()
    {
        pool.ItemCreated -= onItemCreated;
    }
}
