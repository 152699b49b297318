/*
 * Alternative loader driven by a three-value state. State 0 connects and sends msz on the same
 * frame, without waiting for the connection. State 1 waits for SetMapSize. State 2 re-requests
 * every tile each refresh seconds. With no flag on the last-tile check, every full tile dump ends
 * by sending tna again. Teams go to UIGame rather than Team.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadGame : MonoBehaviour
{
    public static LoadGame instance;

    public string ipDefault = "127.0.0.1";
    public int portDefault = 13000;
    public int x = -1;
    public int y = -1;
    public string ip;
    public int port;
    /// <summary>
    /// Width of the loading bar, taken from its sizeDelta at Start.
    /// </summary>
    public float maxSize;

    private int state = 0;
    float time = 0.0f;
    public float refresh = 5;

    public Text stateLoading;
    public RawImage loadingBar;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Unlike AppLogic there is no null check here, so an InitScene must exist in the scene.
        ip = InitScene.instance.ip.text.Length == 0 ? ipDefault : InitScene.instance.ip.text;
        // TryParse writes into port; an empty or non-numeric field gives portDefault.
        port = InitScene.instance.port.text.Length == 0 || !int.TryParse(InitScene.instance.port.text, out port) ? portDefault : port;
        maxSize = loadingBar.rectTransform.sizeDelta.x;
    }

    // msz

    public void SetMapSize(string xString, string yString)
    {
        x = int.Parse(xString);
        y = int.Parse(yString);
        Map.instance.InitMapArray(this.x, this.y);
        NetworkManager.instance.SendCommand("mct");
        // Switches Update to the periodic refresh, with its timer starting from 0.
        state = 2;
    }

    // bct

    public void SetTileContent(string xString, string yString, string food, string linemate, string deraumere, string sibur, string mendiane, string phiras, string thystame)
    {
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
        // The bottom-right tile ends a dump; on a 10 by 10 map that is (9, 9).
        if (x == this.x - 1 && y == this.y - 1)
        {
            NetworkManager.instance.SendCommand("tna");
        }
    }

    public void SetNewTeam(string teamName)
    {
        UIGame.instance.AddTeam(teamName);
    }

    // pnw
    public void SetNewPlayer(string number, string xString, string yString, string orientation, string level, string team)
    {
        // The orientation number minus one is cast straight to Orientation, so code 1 maps to the
        // enum's first value.
        PlayerManager.instance.AddNewPlayer(int.Parse(number), int.Parse(xString), int.Parse(yString), (Orientation)(int.Parse(orientation) - 1), int.Parse(level), team);
    }

    // Update is called once per frame
    void Update()
    {
        if (state == 0)
        {
            NetworkManager.instance.InitNetWork(ip, port);
            NetworkManager.instance.SendCommand("msz");
            state = 1;
        }
        if (state == 2)
        {
            time += Time.deltaTime;
            // With refresh 5, mct is sent on the first frame at or after 5 s, then the timer
            // restarts from 0.
            if (time >= refresh)
            {
                NetworkManager.instance.SendCommand("mct");
                time = 0.0f;
            }
        }
    }
}
