/*
 * After setActiveDisable arms it, waits toDisable seconds, then deactivates its own object,
 * disarms itself and resets the timer so it can be armed again.
 */
using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    public float timer = 0.0f;
    public float toDisable;
    public bool active = false;

    public void setActiveDisable()
    {
        active = true;
    }

    void Update()
    {
        if (!active)
            return;

        if (timer >= toDisable)
        {
            active = false;
            gameObject.SetActive(false);
            timer = 0.0f;
        }
        else {
            timer += Time.deltaTime;
        }
    }
}
