/*
 * Handles left clicks on tiles, and offers closeUI, which PlayerClick also uses to keep only one
 * inventory panel open.
 */
using UnityEngine;

public class TilesClick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Closes every open player and tile panel except the object whose transform instance ID
    /// matches id. Every Player-tagged object needs a PlayerInventory and every Tiles-tagged object
    /// needs a TilesInventory.
    /// </summary>
    public static void closeUI(int id)
    {
        Debug.Log(id);
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
        {
            // The clicked object is skipped so that the caller's toggle afterwards can close its
            // own open panel.
            if (player.transform.GetInstanceID() != id)
            {
                PlayerInventory playerInventory = player.GetComponent<PlayerInventory>();
                if (playerInventory.isActive)
                    playerInventory.SwitchInventory();
            }
        }

        foreach (GameObject tiles in GameObject.FindGameObjectsWithTag("Tiles"))
        {
            if (tiles.transform.GetInstanceID() != id)
            {
                TilesInventory tilesInventory = tiles.GetComponent<TilesInventory>();
                if (tilesInventory.isActive)
                    tilesInventory.SwitchInventory();
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Left click only; the ray hits the first collider under the mouse.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag == "Tiles")
            {
                closeUI(hit.transform.GetInstanceID());
                hit.transform.gameObject.GetComponent<TilesInventory>().SwitchInventory();
            }
        }
    }
}
