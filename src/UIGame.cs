/*
 * Lays out team labels in a grid four columns wide, and records each team's name in teamList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGame : MonoBehaviour
{
    /// <summary>
    /// A nested struct, separate from the scene-level Team component.
    /// </summary>
    public struct Team
    {
        public string name;
        public Color color;
    }

    public static UIGame instance;
    public List<Team> teamList = new List<Team>();
    public GameObject teamUi;

    private Vector2Int count = new Vector2Int(0, 0);
    private Vector2 canvasSize = new Vector2(0, 0);
    public RectTransform canvas;

    void Awake()
    {
        instance = this;
    }

    public void AddTeam(string teamName)
    {
        // Wraps to a new row after four columns; the fifth team gets column 0, row 1, at position
        // (10, 80).
        if (count.x > 3)
        {
            count.x = 0;
            count.y += 1;
        }
        GameObject ui = Instantiate(teamUi, new Vector3(count.x * 20 + 10, 100 - count.y * 20),
            new Quaternion(), gameObject.transform);
        // The prefab's second child holds the name label.
        ui.transform.GetChild(1).GetComponent<Text>().text = teamName;
        Team team = new Team();
        team.name = teamName;
        teamList.Add(team);
        count.x += 1;

    }
}
