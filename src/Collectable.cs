using System;
using UnityEngine;

/// <summary>
/// A present, coal or power-up that the bird can catch. Its spawner listens to Collected.
/// </summary>
public class Collectable : MonoBehaviour
{
    public CollectableType Type;
    public Game Game;

    public event Action<Collectable> Collected;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the bird catches, and only while the game allows it.
        if (other.tag != "Player" || !Game.CanCollect())
            return;

        if (Collected != null)
            Collected(this);
    }
}
