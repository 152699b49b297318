/*
 * Plays a tile's incantation effects: the start effect runs until the outcome is known, then stops
 * while the success or failure effect plays.
 */
using UnityEngine;

public class IncantationParticles : MonoBehaviour
{
    public ParticleSystem StartParticules;
    public ParticleSystem FailedParticules;
    public ParticleSystem SuccessParticules;

    public void StartIncantation()
    {
        StartParticules.Play();
    }

    public void SuccessIncantation()
    {
        StartParticules.Stop();
        SuccessParticules.Play();
    }

    public void FailedIncantation()
    {
        StartParticules.Stop();
        FailedParticules.Play();
    }
}
