// The start: does Unity's part for the client in src/. It builds the scenes InitGame, Game and
// EndGame from src/'s components (missing art is a blank object), steps the frame loop in real
// time and reads typed commands: play, click X Y, show, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the src/ client without an editor: Main registers a builder per scene in Host.scenes,
/// starts at InitGame, and runs a loop that drains typed commands and then calls Host.Step with the
/// real seconds since the last step. A background thread reads standard input into a concurrent
/// queue, so commands only take effect between frames, on the main thread. Each builder creates
/// objects and wires their fields by hand while Host holds back Awake and OnEnable, and Host wakes
/// the roots once the builder returns. Templates for Instantiate live under an inactive Prefabs
/// object. Two shared shaders give every renderer a shader name that Print can show.
/// </summary>
public static class Program
{
    /// <summary>
    /// What a user types into the init screen's ip and port fields.
    /// </summary>
    public static string ip = "";
    public static string port = "";

    /// <summary>
    /// Kept from the last InitGame build so the play command can press it; the object belongs to
    /// that scene, which is why Command checks Host.scene first.
    /// </summary>
    static ChangeScene playButton;
    /// <summary>
    /// One Shader instance each, shared by every tile and player inventory; Print writes a
    /// renderer's shader by its name, so these names are what appear on the printed screen.
    /// </summary>
    static Shader outline = new Shader { name = "Outline" };
    static Shader standard = new Shader { name = "Standard" };

    public static void Main(string[] args)
    {
        // Command-line arguments prefill the init screen: the first is the ip, the second the
        // port, and a missing one leaves an empty string.
        ip = args.Length > 0 ? args[0] : "";
        port = args.Length > 1 ? args[1] : "";
        // Builders must be registered before any load, since Host.LoadScene looks up scenes[scene]
        // and a name with no entry throws.
        RegisterScenes();
        SceneManager.LoadScene("InitGame");
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        // Console.ReadLine blocks, so it runs on a background thread that cannot keep the process
        // alive; the main loop takes lines from the queue.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Enqueue(line);
            }
            // End of input becomes a quit, so piping a finite script in ends the program after its
            // last command.
            typed.Enqueue("quit");
        }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            // All waiting commands run before the step, so a click typed now is the one this
            // Host.Step sees.
            while (typed.TryDequeue(out string command))
            {
                // Environment.Exit is needed because the loop below never ends on its own.
                if (!Command(command))
                    Environment.Exit(0);
            }
            // Real seconds since the previous step; the first step also counts the time spent
            // registering scenes and starting the reader.
            float deltaTime = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Host.Step(deltaTime);
            // About 15 ms between steps keeps the loop from spinning; deltaTime still reports the
            // real gap, e.g. about 0.016 if the step itself took 1 ms.
            Thread.Sleep(15);
        }
    }

    /// <summary>
    /// Runs one typed command; false for quit.
    /// </summary>
    public static bool Command(string line)
    {
        // Empty entries are dropped, so "  click  10 20" gives three words, and an empty line
        // gives none and falls through as an unknown command, which returns true.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "play":
                // playButton only refers to a live object while InitGame is the scene; in any
                // other scene play is ignored.
                if (Host.scene == "InitGame")
                    playButton.LoadScene();
                break;
            case "click":
                // Invariant culture makes "12.5" parse the same whatever the machine's locale;
                // Host.Click only stores the point and a flag for the next step.
                Host.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Host.Print());
                break;
            case "quit":
                return false;
        }
        return true;
    }

    public static void RegisterScenes()
    {
        Host.scenes["InitGame"] = BuildInitGame;
        Host.scenes["Game"] = BuildGame;
        Host.scenes["EndGame"] = BuildEndGame;
    }

    /// <summary>
    /// SetParent keeps the world position, and a new object sits at the origin; every parent here
    /// is still at the origin when children are added, so each child's local position ends up zero.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Child(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Callers either pass the object itself (Team and Chat areas) or fetch its RectTransform (the
    /// loading bar handed to AppLogic).
    /// </summary>
    static GameObject Area(string name)
    {
        GameObject area = new GameObject(name);
        area.AddComponent<RectTransform>();
        return area;
    }

    /// <summary>
    /// An inactive inventory panel of one square a resource, each with a Text child.
    /// </summary>
    static GameObject Panel(Transform parent, out GameObject[] squares)
    {
        GameObject panel = Child("Panel", parent);
        panel.SetActive(false);
        // Seven squares, one per Resource member in enum order, so square i is named and indexed
        // by (Resource)i, e.g. square 0 is FOOD.
        squares = new GameObject[7];
        for (int i = 0; i < squares.Length; i++)
        {
            squares[i] = Child(((Resource)i).ToString(), panel.transform);
            Label("Count", squares[i].transform, "");
        }
        return panel;
    }

    static void BuildInitGame()
    {
        // Both labels are children of InitScene and start with the command-line values as their
        // text.
        InitScene init = new GameObject("InitScene").AddComponent<InitScene>();
        init.ip = Label("Ip", init.transform, ip);
        init.port = Label("Port", init.transform, port);
        GameObject play = new GameObject("Play");
        play.AddComponent<Button>();
        play.AddComponent<PressedBtn>();
        Child("Icon", play.transform);
        playButton = play.AddComponent<ChangeScene>();
        playButton.scene = "Game";
    }

    static void BuildGame()
    {
        GameObject camera = new GameObject("Main Camera");
        // Tagged MainCamera and raised to y 20 above the map.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 20, 0);
        GameObject loadingBar = Area("Loading bar");
        // The same 400 by 20 bar is given to AppLogic and listed in DestroyGameObjects.toDestroy.
        loadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);

        GameObject logic = new GameObject("AppLogic");
        logic.AddComponent<AppLogic>().loadingBar = loadingBar.GetComponent<RectTransform>();
        logic.AddComponent<DestroyGameObjects>().toDestroy = new GameObject[] { loadingBar };
        logic.AddComponent<ChangeScene>().scene = "EndGame";
        logic.AddComponent<TilesClick>();
        logic.AddComponent<PlayerClick>();
        new GameObject("NetworkManager").AddComponent<NetworkManager>();

        Transform prefabs = new GameObject("Prefabs").transform;
        // Templates sit under this inactive root, so Host never runs their Start or Update;
        // Instantiate copies a template's own activeSelf (true), so a copy placed under an active
        // parent or at the root wakes at once.
        prefabs.gameObject.SetActive(false);
        Map map = new GameObject("Map").AddComponent<Map>();
        map.mapTiles = Tile(prefabs);
        map.resourceObject = new Map.ResourceObject[7];
        for (int i = 0; i < map.resourceObject.Length; i++)
        {
            map.resourceObject[i].resource = (Resource)i;
            map.resourceObject[i].resourceObject = Child(((Resource)i).ToString(), prefabs);
            // Offsets spread the seven resources along x: i = 0 gives -1.5, i = 3 gives 0, i = 6
            // gives 1.5, each at y 0.2 and z 1.
            map.resourceObject[i].shift = new Vector3(-1.5f + 0.5f * i, 0.2f, 1);
        }
        map.eggModel = Egg("Egg", prefabs);
        map.eggHatched = Egg("Hatched egg", prefabs);
        new GameObject("PlayerManager").AddComponent<PlayerManager>().playerModel = Player(prefabs);

        Team team = new GameObject("Team").AddComponent<Team>();
        team.aera = Area("Team area");
        team.prefabMessage = Child("Team entry", prefabs);
        Label("Name", team.prefabMessage.transform, "");
        Label("Count", team.prefabMessage.transform, "");
        Chat chat = new GameObject("Chat").AddComponent<Chat>();
        chat.aera = Area("Chat area");
        chat.aeraServeur = Area("Server area");
        // Chat's template is a bare Text under Prefabs, so each copy is a single label.
        chat.prefabMessage = Label("Message", prefabs, "").gameObject;
    }

    static GameObject Tile(Transform prefabs)
    {
        GameObject tile = Child("Tile", prefabs);
        tile.tag = "Tiles";
        // A flat 3.5 by 3.5 slab, 0.2 thick.
        tile.AddComponent<BoxCollider>().size = new Vector3(3.5f, 0.2f, 3.5f);
        // A fresh Material for the template, built on the shared Standard shader.
        tile.AddComponent<MeshRenderer>().sharedMaterial = new Material(standard);
        TilesInventory inventory = tile.AddComponent<TilesInventory>();
        // Panel fills inventorySquare through out, and the X and Y labels go inside the same
        // inactive panel.
        inventory.inventoryUI = Panel(tile.transform, out inventory.inventorySquare);
        inventory.tilesX = Label("X", inventory.inventoryUI.transform, "");
        inventory.tilesY = Label("Y", inventory.inventoryUI.transform, "");
        inventory.outline = outline;
        inventory.baseShader = standard;
        IncantationParticles particles = tile.AddComponent<IncantationParticles>();
        particles.StartParticules = Child("Incantation", tile.transform).AddComponent<ParticleSystem>();
        particles.FailedParticules = Child("Failed", tile.transform).AddComponent<ParticleSystem>();
        particles.SuccessParticules = Child("Success", tile.transform).AddComponent<ParticleSystem>();
        return tile;
    }

    /// <summary>
    /// An egg whose root, "model" child and death particles each carry a disabled DestroyAfterTime.
    /// </summary>
    static GameObject Egg(string name, Transform prefabs)
    {
        GameObject egg = Child(name, prefabs);
        OnEggRemove remove = egg.AddComponent<OnEggRemove>();
        remove.eggModel = Child("model", egg.transform);
        remove.eggToPlayer = Child("To player", egg.transform).AddComponent<ParticleSystem>();
        remove.eggDeath = Child("Death", egg.transform).AddComponent<ParticleSystem>();
        // The "To player" particles get no DestroyAfterTime; each one added is disabled, so Host
        // runs neither its Start nor its Update until something enables it.
        foreach (GameObject part in new GameObject[] { egg, remove.eggModel, remove.eggDeath.gameObject })
        {
            DestroyAfterTime destroy = part.AddComponent<DestroyAfterTime>();
            destroy.timeDestroy = 1;
            destroy.enabled = false;
        }
        return egg;
    }

    static GameObject Player(Transform prefabs)
    {
        GameObject player = Child("Player", prefabs);
        player.tag = "Player";
        BoxCollider box = player.AddComponent<BoxCollider>();
        // Centered at y 1 with height 2, so the box spans y 0 to 2 above the player's origin.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        inventory.inventoryUI = Panel(player.transform, out inventory.inventorySquare);
        inventory.playerNumber = Label("Number", inventory.inventoryUI.transform, "");
        inventory.playerLevel = Label("Level", inventory.inventoryUI.transform, "");
        inventory.playerTeam = Label("Team", inventory.inventoryUI.transform, "");
        inventory.outline = outline;
        inventory.baseShader = standard;
        // The model child carries the SkinnedMeshRenderer, with its own material on the Standard
        // shader.
        inventory.materialGetter = Child("Model", player.transform);
        inventory.materialGetter.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(standard);
        player.AddComponent<Animator>();
        // The Expulsion particles are put on the template but stored in no field here.
        Child("Expulsion", player.transform).AddComponent<ParticleSystem>();
        return player;
    }

    static void BuildEndGame()
    {
        GameObject winner = new GameObject("Winner");
        // The Text sits on the Winner object itself and is handed to Endgame as textWin.
        winner.AddComponent<Endgame>().textWin = winner.AddComponent<Text>();
    }
}
