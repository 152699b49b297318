/*
 * Toggles a player's inventory panel and, while it is open, refreshes it every frame from
 * PlayerManager's record for this player. Opening the panel swaps the model's shader to an
 * outline, and closing it restores the base shader.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventory : MonoBehaviour
{
    /// <summary>
    /// Must be set to a key in PlayerManager.instance.playerArray before the panel opens;
    /// AddNewPlayer assigns it.
    /// </summary>
    public int number = -1;
    public GameObject inventoryUI;
    public bool isActive;
    public GameObject[] inventorySquare;
    public Text playerNumber;
    public Text playerLevel;
    public Text playerTeam;
    public Shader outline;
    public Shader baseShader;
    public GameObject materialGetter;

    public void SwitchInventory()
    {
        // UpdateElement runs before the panel is first shown, so the panel never shows stale
        // counts.
        isActive = !isActive;
        inventoryUI.SetActive(isActive);
        if (isActive)
        {
            UpdateElement();
            materialGetter.GetComponent<SkinnedMeshRenderer>().material.shader = outline;
            
        }
        else
        {
            materialGetter.GetComponent<SkinnedMeshRenderer>().material.shader = baseShader;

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

        // Squares are filled in the dictionary's enumeration order, so square i shows the i-th
        // entry; the seven resources stored by SetPlayerInventory need at least seven squares.
        foreach (KeyValuePair<Resource, int> res in PlayerManager.instance.playerArray[number].inventory)
        {
            inventorySquare[resourceIndex].GetComponentInChildren<Text>().text = res.Value.ToString();
            resourceIndex++;
        }
        playerLevel.text = "Level: " + PlayerManager.instance.playerArray[number].level.ToString();
        playerNumber.text = "Player " + number.ToString();
        playerTeam.text = "Team: " + PlayerManager.instance.playerArray[number].team;

    }
}
