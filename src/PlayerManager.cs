/*
 * Holds one record per player, keyed by player number, and keeps each player's model in step with
 * server updates. AddNewPlayer increments the team's counter on Team's UI, spawns a model, and
 * then sets position, level and an empty inventory through the setters. Those setters index
 * playerArray directly, so they need the number to be registered first. Incantation state is kept
 * in each model's Animator integers "x" and "y", and EndIncantation matches on them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public Dictionary<int, playerInfo> playerArray = new Dictionary<int, playerInfo>();
    public GameObject playerModel;

    void Awake()
    {
        instance = this;
    }

    public void AddNewPlayer(int number, int x, int y, Orientation orientation, int level, string team)
    {
        // A player announced twice is rejected before its team count or model changes.
        if (playerArray.ContainsKey(number))
            return;
        // Team must already hold this team name, or the lookup throws; the second Text of the team
        // entry is its player counter, parsed and incremented.
        Team.instance.teamManager[team].GetComponentsInChildren<Text>()[1].text = (int.Parse(Team.instance.teamManager[team].GetComponentsInChildren<Text>()[1].text) + 1).ToString();
        playerInfo player = new playerInfo();

        player.team = team;
        player.model = Instantiate(playerModel);
        player.model.GetComponent<PlayerInventory>().number = number;
        // The record must be added before the setters below, because each of them reads
        // playerArray[number].
        playerArray.Add(number, player);

        SetPlayerPosition(number, x, y, orientation);
        SetPlayerLevel(number, level);
        SetPlayerInventory(number, 0, 0, 0, 0, 0, 0, 0);

    }

    public void SetPlayerPosition(int number, int x, int y, Orientation orientation)
    {
        // The record is read, changed, and stored back under the same key at the end.
        playerInfo player = playerArray[number];
        // The map is indexed row first, by y and then by x.
        Vector3 position = Map.instance.mapArray[y][x].tiles.transform.position;

        player.x = x;
        player.y = y;
        player.orientation = orientation;
        player.model.transform.position = position;
        // Turns the model about the up axis; for example, North gives -90 degrees.
        player.model.transform.rotation = Quaternion.AngleAxis(OrientationToAngle(orientation), Vector3.up);
        playerArray[number] = player;
    }

    public void SetPlayerLevel(int number, int level)
    {
        playerInfo player = playerArray[number];

        player.level = level;
        playerArray[number] = player;
    }

    public void SetPlayerInventory(int number, int food, int linemate, int deraumere,
     int sibur, int mendiane, int phiras, int thystame)
    {
        playerInfo player = playerArray[number];
        Dictionary<Resource, int> information = new Dictionary<Resource, int>();

        information.Add(Resource.FOOD, food);
        information.Add(Resource.LINEMATE, linemate);
        information.Add(Resource.DERAUMERE, deraumere);
        information.Add(Resource.SIBUR, sibur);
        information.Add(Resource.MENDIANE, mendiane);
        information.Add(Resource.PHIRAS, phiras);
        information.Add(Resource.THYSTAME, thystame);
        player.inventory = information;

        playerArray[number] = player;
    }

    public void Broadcast(int number, string message)
    {
        Debug.Log(number + ": " + message);
    }

    /// <summary>
    /// Maps a heading to a yaw in degrees: West 180, North -90, East 0, and any other value 90.
    /// </summary>
    public float OrientationToAngle(Orientation orientation)
    {
        switch(orientation)
        {
            case Orientation.West:
                Debug.Log("west");
                return 180;
            case Orientation.North:
                Debug.Log("north");

                return -90;
            case Orientation.East:
                Debug.Log("east");

                return 0;
            default:
                Debug.Log("south");
                return 90;
        }
    }

    public void StartIncantation(int number, int x, int y)
    {
        // Stores the incantation tile in the Animator so that EndIncantation can find the player
        // again.
        playerArray[number].model.GetComponent<Animator>().SetInteger("x", x);
        playerArray[number].model.GetComponent<Animator>().SetInteger("y", y);
    }

    public void EndIncantation(int x, int y) {

        // Resets every player whose Animator holds this tile to -1, which no real tile matches.
        foreach (KeyValuePair<int, playerInfo> entry in playerArray)
        {
            Animator animator = entry.Value.model.GetComponent<Animator>();
            if (animator.GetInteger("x") == x && animator.GetInteger("y") == y)
            {
                animator.SetInteger("x", -1);
                animator.SetInteger("y", -1);
            }
        }
    }

    public void ExpulsePlayer(int id)
    {
        // Plays the first ParticleSystem found on the model or its children.
        playerArray[id].model.GetComponentInChildren<ParticleSystem>().Play();
    }
}
