/*
 * Spins the object by the x, y and z rotation values every 0.0167 s, about 60 times a second,
 * using InvokeRepeating; clickOn restarts the spin and clickOff stops it.
 */
using UnityEngine;

public class rotation : MonoBehaviour
{
    public float xRotation;
    public float yRotation;
    public float zRotation;
    void Start()
    {
        InvokeRepeating("rotate", 0.0f, 0.0167f);
    }

    private void OnDisable()
    {
    }

    public void clickOn()
    {
        // The old schedule is cancelled first, so repeated clicks never run two spins at once.
        CancelInvoke("rotate");
        InvokeRepeating("rotate", 0.0f, 0.0167f);
    }

    public void clickOff()
    {
        CancelInvoke("rotate");
    }

    void rotate() {
        gameObject.transform.localEulerAngles += new Vector3(xRotation, yRotation, zRotation);
    }
}
