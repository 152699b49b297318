/*
 * On each left click, casts a ray from the mouse, closes every other open panel, and toggles the
 * clicked player's inventory.
 */
using UnityEngine;

public class PlayerClick : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
        {
            // Only objects tagged Player are handled here; tiles are handled by TilesClick.
            if (hit.transform.tag == "Player")
            {
                TilesClick.closeUI(hit.transform.GetInstanceID());
                hit.transform.gameObject.GetComponent<PlayerInventory>().SwitchInventory();
            }
        }
    }
}
