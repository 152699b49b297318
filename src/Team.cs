/*
 * Adds one entry per team to a scrolling UI area, and keeps those entries by name for
 * PlayerManager to update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Team : MonoBehaviour
{
    public float spacing = 10;
    public float actualPosition = -35;
    public static Team instance;
    public Dictionary<string, GameObject> teamManager = new Dictionary<string, GameObject>();
    public GameObject aera;
    public GameObject prefabMessage;

    void Awake()
    {
        instance = this;
    }

    public void AddTeam(string teamName)
    {
        GameObject teamMessage = Instantiate(prefabMessage, aera.transform);
        // Text 0 holds the name, and Text 1 holds the player counter that
        // PlayerManager.AddNewPlayer increments.
        teamMessage.GetComponentsInChildren<Text>()[0].text = teamName;
        teamMessage.GetComponentsInChildren<Text>()[1].text = "0";
        teamMessage.transform.localPosition = new Vector3(80, actualPosition, 0);
        Debug.Log(teamMessage.transform.localPosition);
        // Each entry sits 150 plus spacing below the previous one; with the defaults the first is
        // at -35 and the second at -195.
        actualPosition -= 150 + spacing;
        Vector2 sizeDelta = aera.GetComponent<RectTransform>().sizeDelta;
        // Grows the area's height by 22.5 for each team.
        sizeDelta.y += 22.5f;
        aera.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        // Dictionary.Add throws on a repeated team name.
        teamManager.Add(teamName, teamMessage);
    }
}
