/*
 * Destroys its own object once timer reaches timeDestroy seconds; the timer keeps counting until
 * the destruction takes effect.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float timeDestroy;
    public float timer = 0.0f;

    void Update()
    {
        if (timer >= timeDestroy)
        {
            Destroy(gameObject);
        }
        timer += Time.deltaTime;
    }
}
