/*
 * Each time the object is enabled, adds a random 0 to 360 degree turn on every axis whose flag is
 * set; the turns build up across enables.
 */
using UnityEngine;

public class randomParticleRotation : MonoBehaviour {
    public bool x;
    public bool y;
    public bool z;

    // Use this for initialization
    void OnEnable () {
        if (x) { 
            gameObject.transform.localEulerAngles += new Vector3(Random.value * 360, 0, 0);
        }
        if (y) {
            gameObject.transform.localEulerAngles += new Vector3(0, Random.value * 360, 0);
        }
        if (z) {
            gameObject.transform.localEulerAngles += new Vector3(0, 0, Random.value * 360);
        }
    }
}
