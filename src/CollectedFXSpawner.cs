/*
 * Shows pooled pickup effects for collectables coming from the drop spawner, the sky spawner and
 * BallFollow. Banked and collected items share one handler, which plays a burst and a coloured
 * score pop for red and green presents. Lost items play a separate effect. A coroutine returns
 * every spawned effect to its own pool after ReturnToPoolAfter seconds, and OnDestroy removes all
 * four subscriptions made in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectedFXSpawner : MonoBehaviour {

    public BallFollow BallFollow;
    public CollectableDropSpawner CollectableDropSpawner;
    public CollectableSkySpawner CollectableSkySpawner;

    public GameObject CollectedFX;

    public GameObject LostFX;
    public GameObject ScorePopGreen;
    public GameObject ScorePopPink;

    private GameObjectPool collectedFXPool;
    private GameObjectPool lostFXPool;
    private GameObjectPool popGreenPool;
    private GameObjectPool popPinkPool;

    public float ReturnToPoolAfter = 3f;

    void Awake()
    {
        // Each pool holds a single prefab and starts with 25 instances.
        collectedFXPool = new GameObjectPool(new List<GameObject>() { CollectedFX }, 25);
        collectedFXPool.Parent = transform;
        collectedFXPool.Initialise();

        lostFXPool = new GameObjectPool(new List<GameObject>() { LostFX }, 25);
        lostFXPool.Parent = transform;
        lostFXPool.Initialise();

        popGreenPool = new GameObjectPool(new List<GameObject>() { ScorePopGreen }, 25);
        popGreenPool.Parent = transform;
        popGreenPool.Initialise();

        popPinkPool = new GameObjectPool(new List<GameObject>() { ScorePopPink }, 25);
        popPinkPool.Parent = transform;
        popPinkPool.Initialise();

        CollectableDropSpawner.ItemCollected += onItemCollected;
        CollectableSkySpawner.ItemCollected += onItemCollected;
        // Banking reuses the collection handler, so a banked present gets the same burst and pop
        // as a collected one.
        BallFollow.ItemBanked += onItemCollected;
        BallFollow.ItemLost += onItemLost;
    }

    void onItemLost(Collectable collectable)
    {
        spawnItem(lostFXPool, collectable.transform.position);
    }

    void onItemCollected(Collectable collectable)
    {

        // Red presents pair the burst with the pink pop and green ones with the green pop.
        // Power-ups and coal produce no effect here.
        switch (collectable.Type)
        {
            case CollectableType.PresentRed:
                spawnItem(collectedFXPool, collectable.transform.position);
                spawnItem(popPinkPool, collectable.transform.position);
                break;
            case CollectableType.PresentGreen:
                spawnItem(collectedFXPool, collectable.transform.position);
                spawnItem(popGreenPool, collectable.transform.position);
                break;
            case CollectableType.AttractorPowerUp:
                break;
            case CollectableType.Coal:
                break;
            case CollectableType.EnergyPowerUp:
                break;
            default:
                break;
        }
    }

    void spawnItem(GameObjectPool pool, Vector3 position)
    {
        var go = pool.Next();
        go.SetActive(true);
        go.transform.position = position;

        // Each coroutine keeps its own pool and object, so several effects can be pending at once,
        // each timed from its own spawn.
        StartCoroutine(returnToPoolAfter(pool, go, ReturnToPoolAfter));
    }

    IEnumerator returnToPoolAfter(GameObjectPool pool, GameObject obj, float after)
    {
        yield return new WaitForSeconds(after);

        obj.SetActive(false);
        pool.Return(obj);
    }

    private void OnDestroy()
    {
        CollectableDropSpawner.ItemCollected -= onItemCollected;
        CollectableSkySpawner.ItemCollected -= onItemCollected;
        BallFollow.ItemBanked -= onItemCollected;
        BallFollow.ItemLost -= onItemLost;
    }
}
