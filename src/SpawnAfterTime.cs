/*
 * Activates every object in toSpawn once, after timer has gathered timeSpawn seconds of frame
 * time.
 */
using UnityEngine;

public class SpawnAfterTime : MonoBehaviour
{
    public float timeSpawn;
    public float timer;

    
    public GameObject[] toSpawn;

    private bool isSpawned;

    // Update is called once per frame
    void Update()
    {
        if (isSpawned)
            return;
        // The check runs before the increment. With timeSpawn 1 and 0.4 s frames, timer reads 0,
        // 0.4, 0.8 and 1.2, so the fourth Update activates.
        if (timer >= timeSpawn)
        {
            foreach (GameObject obj in toSpawn)
            {
                obj.SetActive(true);
            }
            isSpawned = true;
        }
        // A nonzero starting timer shortens the wait.
        timer += Time.deltaTime;
    }
}
