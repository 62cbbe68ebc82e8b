using UnityEngine;

/// <summary>
/// A present that the magnet power-up can pull.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Attractee : MonoBehaviour
{
    public float Speed = 25f;

    private Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Heads straight for the point; a static body stays where it hangs.
    /// </summary>
    public void MoveTowards(Vector3 point)
    {
        rb.velocity = (point - transform.position).normalized * Speed;
    }
}
