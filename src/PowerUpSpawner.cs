/*
 * Places occasional power-ups on freshly placed terrain and removes them once collected or left
 * behind. The pool starts with two instances drawn from the two prefabs. spawnIndex picks which
 * pooled object must be inactive before another spawn. Collection plays a sound, raises
 * ItemCollected and returns the power-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpSpawner : TerrainSpawner {

    public AudioSource AudioSource;
    public GameObject AttractorPowerUpPrefab;
    public GameObject EnergyPowerUpPrefab;
    public float SpawnAfterSeconds = 15;
    public Terrain2d Terrain;
    public Attractor Attractor;
    public Game Game;

    private GameObjectPool pool;
    private int spawnIndex = 0;
    public event Action<Collectable> ItemCollected;

    private void Awake()
    {
        var p = new List<GameObject>();
        p.Add(AttractorPowerUpPrefab);
        p.Add(EnergyPowerUpPrefab);

        pool = new GameObjectPool(p, 2);
        pool.Parent = transform;
        pool.ItemCreated += onItemCreated;
        pool.RandomiseInstantiation = false;
        pool.Initialise();

        Terrain.MeshPlaced += onMeshPlaced;
    }

    void onItemCreated(GameObject go)
    {
        var col = go.GetComponent<Collectable>();
        col.Collected += onPowerUpCollected;
        col.Game = Game;
    }

    private void onMeshPlaced(object sender, System.EventArgs e)
    {
        spawn();
    }

    void spawn()
    {
        // Nothing spawns in the first SpawnAfterSeconds of game time, while the power-up at
        // spawnIndex is active, or while the attractor is active.
        if (Game.CurrentGameTime < SpawnAfterSeconds || pool.AllObjects[spawnIndex].activeInHierarchy || Attractor.Active)
        {
            return;
        }

        // Once those checks pass, each placed mesh has a 1% chance of spawning one.
        if (UnityEngine.Random.value > 0.99f)
        {
            var go = pool.Next();

            go.SetActive(true);
            // Offset 0.5 lifts it above the surface, and with rotation off it stays upright on any
            // slope.
            Spawn(go, 0.5f, false);

            // The next power-up type is picked at random; the int Range excludes its max, giving 0 or 1.
            spawnIndex = UnityEngine.Random.Range(0, pool.InitialPoolSize);
        }
    }

    void onPowerUpCollected(Collectable collectable)
    {
        AudioSource.Play();

        if (ItemCollected != null)
            ItemCollected(collectable);

        collect(collectable.gameObject);
    }

    void collect(GameObject go)
    {
        go.SetActive(false);
        pool.Return(go);
    }

    private void Update()
    {
        // Anything more than one unit past the camera's left edge is returned without raising
        // ItemCollected.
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
        Terrain.MeshPlaced -= onMeshPlaced;
    }
}
