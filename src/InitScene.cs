/*
 * Exposes the connection screen's ip and port text fields through a static instance, which the
 * loaders read in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitScene : MonoBehaviour
{

    public Text ip;
    public Text port;

    public static InitScene instance;

    void Awake()
    {
        instance = this;
    }


}
