using UnityEngine;

/// <summary>
/// Spins 15 degrees per second about the local forward axis, whatever the frame rate.
/// </summary>
public class JustRotate : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(15 * Vector3.forward * Time.deltaTime);
    }
}
