using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caught presents, in trailing order: the first follows the bird, each other one the one ahead.
/// </summary>
public class Followers : List<Collectable>
{
    public Vector3[] Positions()
    {
        return ConvertAll(f => f.transform.position).ToArray();
    }
}

/// <summary>
/// The chain of caught presents that trails the bird until it is banked or lost.
/// </summary>
public class BallFollow : MonoBehaviour
{
    public List<GameObject> Prefabs;
    public float Distance = 0.8f;

    public event Action<Collectable> ItemBanked;
    public event Action<Collectable> ItemLost;

    private Dictionary<CollectableType, GameObjectPool> pools = new Dictionary<CollectableType, GameObjectPool>();

    public Followers Followers { get; private set; }

    public int TotalFollowers { get { return Followers.Count; } }

    void Awake()
    {
        Followers = new Followers();

        // One pool per present type, so a follower always goes back to the pool it came from.
        foreach (var prefab in Prefabs)
        {
            var pool = new GameObjectPool(new List<GameObject>() { prefab }, 10);
            pool.Initialise();
            pools[prefab.GetComponent<Collectable>().Type] = pool;
        }
    }

    public void AddFollower(CollectableType type)
    {
        var go = pools[type].Next();
        go.transform.position = Followers.Count > 0 ? Followers[Followers.Count - 1].transform.position : transform.position;
        go.SetActive(true);

        Followers.Add(go.GetComponent<Collectable>());
    }

    /// <summary>
    /// Banks the chain: ItemBanked for each follower, then each goes back to its pool.
    /// </summary>
    public void Clear()
    {
        release(ItemBanked);
    }

    /// <summary>
    /// Loses the chain unbanked: ItemLost for each follower, then each goes back to its pool.
    /// </summary>
    public void FlushFollowers()
    {
        release(ItemLost);
    }

    void release(Action<Collectable> handler)
    {
        var followers = Followers.ToArray();
        Followers.Clear();

        foreach (var follower in followers)
        {
            if (handler != null)
                handler(follower);

            follower.gameObject.SetActive(false);
            pools[follower.Type].Return(follower.gameObject);
        }
    }

    void LateUpdate()
    {
        // Each follower keeps at most Distance from the one ahead of it.
        Vector3 leader = transform.position;
        foreach (var follower in Followers)
        {
            var offset = follower.transform.position - leader;
            if (offset.magnitude > Distance)
                follower.transform.position = leader + offset.normalized * Distance;

            leader = follower.transform.position;
        }
    }
}
