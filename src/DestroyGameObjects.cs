/*
 * Destroys every object listed in toDestroy; AppLogic calls this once the connection is up.
 */
using UnityEngine;

public class DestroyGameObjects : MonoBehaviour
{
    public GameObject[] toDestroy;

    public void destroyGameObject()
    {
        foreach (GameObject obj in toDestroy)
        {
            Destroy(obj);
        }
    }
}
