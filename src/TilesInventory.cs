/*
 * Shows one map tile's resource counts, read from Map.instance.mapArray[y][x].stock, and refreshes
 * them every frame while the panel is open. Toggling the panel swaps the tile's shader between
 * outline and base.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TilesInventory : MonoBehaviour
{
    /// <summary>
    /// x and y choose the map cell, which is indexed row y, then column x.
    /// </summary>
    public int x;
    public int y;

    public GameObject inventoryUI;
    public bool isActive;
    public GameObject[] inventorySquare;
    public Text tilesX;
    public Text tilesY;
    public Shader outline;
    public Shader baseShader;


    public void SwitchInventory()
    {
        isActive = !isActive;
        inventoryUI.SetActive(isActive);
        if (isActive)
        {
            // Refreshes before the shader swap, so the panel opens with current counts.
            UpdateElement();

            gameObject.GetComponent<MeshRenderer>().material.shader = outline;
        }
        else
        {
            gameObject.GetComponent<MeshRenderer>().material.shader = baseShader;
        }

    }


    // Update is called once per frame
    void Update()
    {
        if (!isActive)
            return;

        UpdateElement();

    }

    void UpdateElement()
    {
        int resourceIndex = 0;

        // Squares are filled in the stock's enumeration order, so there must be at least as many
        // squares as stock entries.
        foreach (KeyValuePair<Resource, int> res in Map.instance.mapArray[y][x].stock)
        {
            inventorySquare[resourceIndex].GetComponentInChildren<Text>().text = res.Value.ToString();
            resourceIndex++;
        }
        tilesX.text = "X : " + x.ToString();
        tilesY.text = "Y : " + y.ToString();
    }
}
