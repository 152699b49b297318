/*
 * Drives the viewer's connection to the game server and turns server replies into scene changes.
 * Update steps through a state counter: it opens the connection, waits until it is up, destroys
 * the configured objects and asks for the map size. After the last tile of the first full map dump
 * it asks for teams, players and eggs. It then moves to a refresh loop that every refreshSecond
 * seconds re-requests all tiles and, for each known player, its position, level and inventory. The
 * public handlers parse their string arguments with int.Parse, which throws on non-numeric text,
 * and forward them to the Map, PlayerManager, Team and Chat singletons.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppLogic : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several AppLogic objects exist, the last one to wake is the one other code
    /// reaches.
    /// </summary>
    public static AppLogic instance;
    public string ipDefault = "127.0.0.1";
    public int portDefault = 13000;
    /// <summary>
    /// Seconds between two refresh rounds while state is 3.
    /// </summary>
    public float refreshSecond = 5;
    /// <summary>
    /// Update acts only on -1 (connect), 1 (wait for the connection) and 3 (periodic refresh); it
    /// leaves 0 and 2 untouched, and SetTileContent moves 2 to 3.
    /// </summary>
    public int state = -1;
    /// <summary>
    /// Map size from the msz reply, -1 until it arrives; SetTileContent compares incoming
    /// coordinates with x - 1 and y - 1.
    /// </summary>
    public int x = -1;
    public int y = -1;

    string ip;
    int port;
    float timer = 0.0f;

    public RectTransform loadingBar;
    public float widthBar;
    public Rect rectBar;

    public GameObject Ui;

    /// <summary>
    /// Guards the one-time tna/lpi/lei request, so later mct dumps neither repeat it nor advance
    /// state again.
    /// </summary>
    public bool team = false;
    /// <summary>
    /// Set by EndGame and read through instance by the end screen to show the winning team.
    /// </summary>
    public string winner = "";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Falls back to ipDefault when there is no InitScene or its ip text is empty.
        ip = InitScene.instance == null || InitScene.instance.ip.text.Length == 0 || InitScene.instance.ip == null ? ipDefault : InitScene.instance.ip.text;
        // TryParse writes straight into port; for example "4242" keeps 4242, while an empty or
        // non-numeric text such as "abc" gives portDefault.
        port = InitScene.instance == null || InitScene.instance.port.text.Length == 0 || InitScene.instance.port == null || !int.TryParse(InitScene.instance.port.text, out port) ? portDefault : port;
        // Loading bar width and rect are cached once, at start.
        widthBar = loadingBar.rect.width;
        rectBar = loadingBar.rect;
    }

    // Update is called once per frame
    void Update()
    {
        // Opens the connection once, then leaves state at 0.
        if (state == -1)
        {
            NetworkManager.instance.InitNetWork(ip, port);
            state++;
        }
        // Polls every frame until NetworkManager reports a connection; only then are the
        // placeholder objects destroyed and the map size requested.
        if (state == 1)
        {
            if (NetworkManager.instance.isConnected == true)
            {
                gameObject.GetComponent<DestroyGameObjects>().destroyGameObject();
                // The msz reply reaches SetMapSize, which builds the grid and then requests every
                // tile.
                NetworkManager.instance.SendCommand("msz");
                Debug.Log("YO");
                state++;
            }
        }
        if (state == 3)
        {
            // Time builds up until refreshSecond is reached. With 5, the round fires on the first
            // frame at or after 5 s, and the timer restarts from 0, so any overshoot is dropped.
            if (timer < refreshSecond)
            {
                timer += Time.deltaTime;
            }
            else
            {
                NetworkManager.instance.SendCommand("mct");
                // Each known player number gets three requests: position, level and inventory.
                foreach (KeyValuePair<int, playerInfo> entry in PlayerManager.instance.playerArray)
                {
                    NetworkManager.instance.SendCommand("ppo " + entry.Key);
                    NetworkManager.instance.SendCommand("plv " + entry.Key);
                    NetworkManager.instance.SendCommand("pin " + entry.Key);
                }
                timer = 0.0f;
            }
        }
    }

    /// <summary>
    /// Codes "1", "2" and "3" give North, East and South; every other string, "4" or malformed text
    /// alike, gives West.
    /// </summary>
    public Orientation StringToOrientation(string orientation)
    {
        Debug.Log("orientation : " + orientation);
        switch (orientation)
        {
            case "1":
                return (Orientation.North);
            case "2":
                return (Orientation.East);
            case "3":
                return (Orientation.South);
            default:
                return (Orientation.West);
        }
    }

    /// <summary>
    /// Codes "0" to "5" map to the six named resources; every other string gives THYSTAME.
    /// </summary>
    public Resource StringToResource(string resource)
    {
        switch (resource)
        {
            case "0":
                return (Resource.FOOD);
            case "1":
                return (Resource.LINEMATE);
            case "2":
                return (Resource.DERAUMERE);
            case "3":
                return (Resource.SIBUR);
            case "4":
                return (Resource.MENDIANE);
            case "5":
                return (Resource.PHIRAS);
            default:
                return (Resource.THYSTAME);
        }
    }

    /********* SERVER FUNCTION *********/

    // msz

    public void SetMapSize(string xString, string yString)
    {
        // The grid must exist before any bct reply arrives, so it is built before mct is sent.
        x = int.Parse(xString);
        y = int.Parse(yString);
        Map.instance.InitMapArray(this.x, this.y);
        NetworkManager.instance.SendCommand("mct");
    }

    // bct

    public void SetTileContent(string xString, string yString, string food, string linemate, string deraumere, string sibur, string mendiane, string phiras, string thystame)
    {
        // These locals shadow the fields; this.x and this.y still hold the map size.
        int x, y;
        x = int.Parse(xString);
        y = int.Parse(yString);

        Map.instance.SetResource(x, y, Resource.FOOD, int.Parse(food));
        Map.instance.SetResource(x, y, Resource.LINEMATE, int.Parse(linemate));
        Map.instance.SetResource(x, y, Resource.DERAUMERE, int.Parse(deraumere));
        Map.instance.SetResource(x, y, Resource.SIBUR, int.Parse(sibur));
        Map.instance.SetResource(x, y, Resource.MENDIANE, int.Parse(mendiane));
        Map.instance.SetResource(x, y, Resource.PHIRAS, int.Parse(phiras));
        Map.instance.SetResource(x, y, Resource.THYSTAME, int.Parse(thystame));
        // Tile models are refreshed only after all seven counts are written.
        Map.instance.ShowResourceModels(x, y);

        // The bottom-right tile closes the first full dump; on a 10 by 10 map that is tile (9, 9).
        // It then moves state from 2 to 3.
        if (x == this.x - 1 && y == this.y - 1 && !team)
        {
            NetworkManager.instance.SendCommand("tna");
            NetworkManager.instance.SendCommand("lpi");
            NetworkManager.instance.SendCommand("lei");
            team = true;
            state += 1;
        }
     
    }

    public void SetNewTeam(string teamName)
    {
        Team.instance.AddTeam(teamName);
    }

    // pnw

    public void SetNewPlayer(string number, string xString, string yString, string orientation, string level, string team)
    {
        PlayerManager.instance.AddNewPlayer(int.Parse(number), int.Parse(xString), int.Parse(yString), StringToOrientation(orientation), int.Parse(level), team);
    }

    public void SetPlayerPosition(string number, string xString, string yString, string orientation)
    {
        PlayerManager.instance.SetPlayerPosition(int.Parse(number), int.Parse(xString), int.Parse(yString), StringToOrientation(orientation));
    }

    public void SetPlayerLevel(string number, string level)
    {
        PlayerManager.instance.SetPlayerLevel(int.Parse(number), int.Parse(level));
    }

    public void SetPlayerInventory(string number, string xString, string yString, string food, string linemate, string deraumere, string sibur, string mendiane, string phiras, string thystame)
    {
        PlayerManager.instance.SetPlayerInventory(int.Parse(number), int.Parse(food), int.Parse(linemate), int.Parse(deraumere), int.Parse(sibur), int.Parse(mendiane), int.Parse(phiras), int.Parse(thystame));
    }

    public void ExpulsePlayer(string number)
    {
        PlayerManager.instance.ExpulsePlayer(int.Parse(number));
    }

    public void Broadcast(string number, string message)
    {
        Chat.instance.AddMessage(int.Parse(number), message);
    }

    public void StartIncantation(string xString, string yString, string level, string number)
    {
        Debug.Log("NUMBER : " + number);
        // The player side is updated first, then the tile's particles start; number is the player
        // number.
        PlayerManager.instance.StartIncantation(int.Parse(number), int.Parse(xString), int.Parse(yString));
        Map.instance.StartIncantation(int.Parse(xString), int.Parse(yString), int.Parse(level));
    }

    public void EndIncantation(string xString, string yString, string result)
    {
        PlayerManager.instance.EndIncantation(int.Parse(xString), int.Parse(yString));
        // Map treats a result of 0 as failure and any other value as success.
        Map.instance.EndIncantation(int.Parse(xString), int.Parse(yString), int.Parse(result));
    }

    public void EggLaying(string number)
    {
    }

    public void RessourceDropping(string number, string ressource)
    {
        // A drop moves one unit from the player to the tile; a collect moves one unit the other
        // way.
        MoveResource(int.Parse(number), StringToResource(ressource), -1);
    }

    public void RessourceCollecting(string number, string ressource)
    {
        MoveResource(int.Parse(number), StringToResource(ressource), 1);
    }

    // pdr / pgt : one unit between the player's inventory and the stock of the tile it stands on.

    void MoveResource(int number, Resource resource, int toPlayer)
    {
        // The entry is read, its inventory adjusted and the entry written back. The tile stock
        // then changes by the opposite amount, so the total is kept: a collect on a tile holding 3
        // gives the player +1 and leaves the tile 2.
        playerInfo player = PlayerManager.instance.playerArray[number];
        player.inventory[resource] += toPlayer;
        PlayerManager.instance.playerArray[number] = player;
        // Map is indexed row first, so [y][x].
        Map.instance.SetResource(player.x, player.y, resource, Map.instance.mapArray[player.y][player.x].stock[resource] - toPlayer);
        Map.instance.ShowResourceModels(player.x, player.y);
    }

    public void PlayerDeath(string number)
    {
        // The model is destroyed before its entry is removed, because the entry is where the model
        // reference is read from.
        Destroy(PlayerManager.instance.playerArray[int.Parse(number)].model);
        PlayerManager.instance.playerArray.Remove(int.Parse(number));
    }

    public void EggLaid(string egg, string number, string xString, string yString)
    {
        Map.instance.AddEgg(int.Parse(egg), int.Parse(number), int.Parse(xString), int.Parse(yString));
    }

    public void EggHatching(string egg)
    {
        Map.instance.EggHatching(int.Parse(egg));
    }

    public void PlayerConnectEgg(string egg)
    {
        Map.instance.EggToPlayer(int.Parse(egg));
    }

    public void EggDeath(string egg) {
        Map.instance.DestroyEgg(int.Parse(egg));
    }

    public void TimeUnitRequest(string time)
    {
    }

    public void TimeUnitModification(string time)
    {
    }

    public void EndGame(string team)
    {
        winner = team;
        // The winner is stored before the scene change.
        gameObject.GetComponent<ChangeScene>().LoadScene();
    }

    public void ServerMessage(string message)
    {
        Chat.instance.ServeurMessage(message);
    }
    public void UnknownCommand()
    {
    }

    public void AddEgg(string id, string xString, string yString, string team, string status)
    {
        // Eggs from the listing carry no player number, so 0 is passed; status "1" swaps in the
        // hatched model at once.
        Map.instance.AddEgg(int.Parse(id), 0, int.Parse(xString), int.Parse(yString));
        if(status == "1")
            Map.instance.EggHatching(int.Parse(id));
    }
}
