/*
 * Steps the assigned particle system by one frame's delta in LateUpdate, children included and
 * without restarting it.
 */
using UnityEngine;

public class ParticleSystemController : MonoBehaviour
{
    public ParticleSystem particleSystem;

    void LateUpdate()
    {
        if (particleSystem != null)
        {
            // Berechne die Simulation manuell im LateUpdate
            particleSystem.Simulate(Time.deltaTime, true, false);
        }
    }
}
