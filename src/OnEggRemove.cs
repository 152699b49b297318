/*
 * Plays an egg's death effect and enables DestroyAfterTime on the particles, the egg model and
 * this object.
 */
using UnityEngine;

public class OnEggRemove : MonoBehaviour
{
    public ParticleSystem eggToPlayer;
    public ParticleSystem eggDeath;
    public GameObject eggModel;

    public void OnEggDeath()
    {
        eggDeath.Play();
        eggDeath.gameObject.GetComponent<DestroyAfterTime>().enabled = true;
        eggModel.GetComponent<DestroyAfterTime>().enabled = true;
        gameObject.GetComponent<DestroyAfterTime>().enabled = true;
    } 
}
