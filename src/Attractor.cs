/*
 * Keeps the presents registered through Add and, on each frame while Active is true, calls
 * MoveTowards with the magnet's position on each one that is active in the hierarchy. Setting
 * Active raises ActiveChanged only when the value actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The magnet on the bird: while Active it pulls every active registered present toward itself.
/// </summary>
public class Attractor : MonoBehaviour
{
    public event System.Action ActiveChanged;

    private List<Attractee> attractees = new List<Attractee>();
    private bool active;

    public bool Active
    {
        get { return active; }
        set
        {
            if (active == value)
                return;
            active = value;

            if (ActiveChanged != null)
                ActiveChanged();
        }
    }

    public void Add(Attractee attractee)
    {
        attractees.Add(attractee);
    }

    void Update()
    {
        if (!active)
            return;

        foreach (var attractee in attractees)
        {
            if (attractee.gameObject.activeInHierarchy)
                attractee.MoveTowards(transform.position);
        }
    }
}
