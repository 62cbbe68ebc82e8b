/*
 * Drops collectables from a fixed point in timed phases, one SpawnGroup at a time. Each group owns
 * its pool and spawn delays. CollectableDropSpawner runs a coroutine that waits a random delay
 * taken from the current group and spawns one item. Once that group's Duration has passed, it
 * moves on to the next group, wrapping back to the first. Groups report pickups to the spawner,
 * which raises ItemCollected, and LateUpdate has every group remove items that left the view or
 * fell too low.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpawnGroup
{
    public int Id;
    public List<GameObject> CollectablePrefabs;
    public float MinSpawnDelay = 0.05f;
    public float MaxSpawnDelay = 1f;
    public float Duration = 10f;
    public Attractor Attractor;
    private CollectableDropSpawner collectableDropSpawner;

    public GameObjectPool Pool;

    public void Init(Transform transform, CollectableDropSpawner collectableDropSpawner)
    {
        // Must be set before Initialise, since items created there read the spawner's Game.
        this.collectableDropSpawner = collectableDropSpawner;
        
        Pool = new GameObjectPool(CollectablePrefabs, 25);
        Pool.Parent = transform;
        Pool.ItemCreated += onItemCreated;
        Pool.Initialise();
    }

    void onItemCreated(GameObject go)
    {
        var col = go.GetComponent<Collectable>();

        // The Attractor is optional per group, and coal is never added to it.
        if (Attractor != null && col.Type != CollectableType.Coal)
        {
            Attractor.Add(go.GetComponent<Attractee>());
        }

        col.Game = collectableDropSpawner.Game;
        col.Collected += onPresentCollected;
    }

    void onPresentCollected(Collectable collectable)
    {
        // The item is already inactive and back in the pool when the spawner's listeners receive
        // it.
        collect(collectable.gameObject);
        collectableDropSpawner.OnItemCollected(collectable);
    }

    void collect(GameObject go)
    {
        go.SetActive(false);
        Pool.Return(go);
    }

    internal void CheckCollect(Camera2d camera2D)
    {
        for (var i = 0; i < Pool.UsedObjects.Count; i++)
        {
            var go = Pool.UsedObjects[i];

            // An item is removed once it is more than one unit past the camera's left edge, or
            // below y -5.
            if (go.transform.position.x < camera2D.transform.position.x - camera2D.CameraWidth / 2 - 1)
            {
                collect(go);
            }
            else if (go.transform.position.y < -5)
            {
                collect(go);
            }
        }
    }
}

public class CollectableDropSpawner : MonoBehaviour
{
    public Game Game;
    public Camera2d Camera2d;
    public SpawnGroup[] SpawnGroups;

    public Transform DropTransform;
    public Vector2 DropForce;
    public Vector2 CollectableCenterOfMass = new Vector2(0.5f, -0.75f);

    public float AngularVelocityMin;
    public float AngularVelocityMax = 35f;

    private float spawnerStartTime;
    private int currentSpawnIndex;

    public bool Paused;

    public event Action<Collectable> ItemSpawned;
    public event Action<Collectable> ItemCollected;

    void Awake()
    {

        // SpawnGroups needs at least one entry, since checkSpawn indexes it straight away.
        foreach (var spawnGroup in SpawnGroups)
            spawnGroup.Init(this.transform, this);
        
        spawnerStartTime = Time.time;

        StartCoroutine(checkSpawn());
    }

    public void OnItemCollected(Collectable collectable)
    {
        if (ItemCollected != null)
            ItemCollected(collectable);
    }

    IEnumerator checkSpawn()
    {
        while (true)
        {
            var sg = SpawnGroups[currentSpawnIndex];
            yield return new WaitForSeconds(UnityEngine.Random.Range(sg.MinSpawnDelay, sg.MaxSpawnDelay));

            // Pausing skips the spawn but not the timing. The Id check also skips it when
            // SetSpawner switched to a group with a different Id during the wait.
            if (!Paused && sg.Id == SpawnGroups[currentSpawnIndex].Id)
                Spawn(sg);

            // Duration is measured from spawnerStartTime, which SetSpawner resets on every switch.
            if (Time.time - spawnerStartTime > sg.Duration)
            {
                SetSpawner(currentSpawnIndex + 1);
            }
        }
    }

    public void SetSpawner(int index)
    {
        spawnerStartTime = Time.time;

        // Any index past the end wraps to the first group.
        if (index >= SpawnGroups.Length)
            index = 0;

        currentSpawnIndex = index;
    }


    protected void Spawn(SpawnGroup spawnGroup)
    {
        var go = spawnGroup.Pool.Next();
        var col = go.GetComponent<Collectable>();

        go.transform.position = DropTransform.position;
        go.SetActive(true);
        var rb = go.GetComponent<Rigidbody2D>();
        rb.gravityScale = 1;
        rb.centerOfMass = CollectableCenterOfMass;
        // Random spin between the two limits, 0 to 35 by default.
        rb.angularVelocity = UnityEngine.Random.Range(AngularVelocityMin, AngularVelocityMax);
        // DropForce is applied once as an instant impulse, and gravity takes over from there.
        rb.AddForce(DropForce, ForceMode2D.Impulse);

        if (ItemSpawned != null)
            ItemSpawned(col);
    }

    void LateUpdate()
    {
        foreach (var sg in SpawnGroups)
        {
            sg.CheckCollect(Camera2d);
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
