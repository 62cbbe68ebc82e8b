/*
 * Emits snow particles for a short time after each terrain contact, at a rate scaled by the body's
 * speed.
 */
using UnityEngine;

public class SnowTrail : MonoBehaviour {

    public ParticleSystem SnowTrailParticles;
    public float EmitFor = 1;


    private float lastHitTerrain;
    private ParticleSystem.EmissionModule snowTrailParticlesEmission;
    private Rigidbody2D rb;
    private float emissionRate;

    private void Awake()
    {
        snowTrailParticlesEmission = SnowTrailParticles.emission;
        // The starting multiplier is kept as the base rate for later scaling.
        emissionRate = snowTrailParticlesEmission.rateOverDistanceMultiplier;
        rb = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Terrain")
        {
            lastHitTerrain = Time.time;
            // The rate scales with speed at contact: at 25 units per second it is half the base
            // rate, at 100 it is double.
            snowTrailParticlesEmission.rateOverDistanceMultiplier = emissionRate * rb.velocity.magnitude / 50;
        }
    }

    void Update () {

        // Emission stops EmitFor seconds after the last terrain contact.
        if (Time.time - lastHitTerrain > EmitFor)
        {
            snowTrailParticlesEmission.rateOverDistanceMultiplier = 0;
        }
    }
}
