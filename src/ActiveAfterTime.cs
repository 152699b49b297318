/*
 * Once setActiveDisable arms it, counts frame time until toDisable seconds have passed, then
 * activates toActive, disarms itself and resets the timer for another run.
 */
using UnityEngine;

public class ActiveAfterTime : MonoBehaviour
{
    public float timer = 0.0f;
    public float toDisable;
    public GameObject toActive;
    public bool active = false;

    public void setActiveDisable() {
        active = true;
    }

    void Update()
    {
        if (!active)
            return;

        if (timer >= toDisable)
        {
            active = false;
            toActive.SetActive(true);
            timer = 0.0f;
        }
        else {
            timer += Time.deltaTime;
        }
    }
}
