/*
 * Plays pooled effects where sky collectables are picked up, listening to the
 * CollectableSkySpawner on the same GameObject. Each pickup shows a burst plus a green or pink
 * score pop. A coroutine returns every spawned object to its pool after ReturnToPoolAfter seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectedFXSkySpawner : MonoBehaviour {

    public GameObject CollectableFXPrefab;
    public GameObject ScorePopGreen;
    public GameObject ScorePopPink;

    private GameObjectPool fxPool;
    private GameObjectPool popGreenPool;
    private GameObjectPool popPinkPool;

    public float ReturnToPoolAfter = 3f;
    // Use this for initialization
    void Start () {

        fxPool = new GameObjectPool(new List<GameObject>() { CollectableFXPrefab}, 25);
        fxPool.Parent = transform;
        fxPool.Initialise();

        popGreenPool = new GameObjectPool(new List<GameObject>() { ScorePopGreen}, 25);
        popGreenPool.Parent = transform;
        popGreenPool.Initialise();

        popPinkPool = new GameObjectPool(new List<GameObject>() { ScorePopPink}, 25);
        popPinkPool.Parent = transform;
        popPinkPool.Initialise();

        // A CollectableSkySpawner must be on this GameObject; OnDestroy looks it up again to
        // unsubscribe.
        GetComponent<CollectableSkySpawner>().ItemCollected += onItemCollected;
    }

    void onItemCollected(Collectable pc)
    {

        spawnItem(fxPool, pc.transform.position);

        // Only PresentGreen gets the green pop; any other type gets the pink one.
        if (pc.Type == CollectableType.PresentGreen)
            spawnItem(popGreenPool, pc.transform.position);
        else
            spawnItem(popPinkPool, pc.transform.position);
    }

    void spawnItem(GameObjectPool pool, Vector3 position)
    {
        var go = pool.Next();
        go.SetActive(true);
        go.transform.position = position;

        StartCoroutine(returnToPoolAfter(pool, go, ReturnToPoolAfter));
    }

    IEnumerator returnToPoolAfter(GameObjectPool pool, GameObject obj, float after)
    {
        // The object stays active for the whole delay and is deactivated before it is handed back.
        yield return new WaitForSeconds(after);

        obj.SetActive(false);
        pool.Return(obj);
    }

    private void OnDestroy()
    {
        GetComponent<CollectableSkySpawner>().ItemCollected -= onItemCollected;
    }

}
