using UnityEngine;

/// <summary>
/// Runs the magnet power-up: Activate turns the Attractor on for Duration seconds.
/// </summary>
public class AttractorController : MonoBehaviour
{
    public Attractor Attractor;
    public float Duration = 10f;

    public void Activate()
    {
        Attractor.Active = true;

        // A second power-up restarts the timer.
        CancelInvoke("DeActivate");
        Invoke("DeActivate", Duration);
    }

    public void DeActivate()
    {
        CancelInvoke("DeActivate");
        Attractor.Active = false;
    }
}
