using UnityEngine;

/// <summary>
/// Runs the energy power-up: Activate gives the player flaps that cost nothing for Duration seconds.
/// </summary>
public class EnergyPowerupController : MonoBehaviour
{
    public Player Player;
    public float Duration = 10f;

    public void Activate()
    {
        Player.InfiniteEnergy = true;

        CancelInvoke("DeActivate");
        Invoke("DeActivate", Duration);
    }

    public void DeActivate()
    {
        CancelInvoke("DeActivate");
        Player.InfiniteEnergy = false;
    }
}
