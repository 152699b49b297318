using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The client, through the example's scenes against the server stand-in on a free port,
/// stepping the engine until the result shows or a few seconds pass.
/// </summary>
public class ClientTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test and calls Dispose after it, so each
    /// server lives for exactly one test.
    /// </summary>
    Server server = new Server("world.txt");

    public ClientTests()
    {
        Program.RegisterScenes();
        Program.ip = "";
        // Start(0) lets the system choose a free port, and its return value is used as the bound
        // port, so parallel or repeated runs do not collide.
        Program.port = server.Start(0).ToString();
        SceneManager.LoadScene("InitGame");
        // LoadScene only records a pending scene, so this step, which advances no time, is what
        // makes InitGame current before any command is issued.
        Host.Step(0);
    }

    public void Dispose()
    {
        server.Stop();
    }

    /// <summary>
    /// done is checked before each step, so a condition that already holds returns true without
    /// stepping. Otherwise the engine advances 0.02 s per step until done holds, and gives up after
    /// 5 s of wall-clock time; callers wrap it in Assert.True.
    /// </summary>
    static bool Until(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 5)
                return false;
            Host.Step(0.02f);
            // One millisecond of real time per step gives the client's socket a chance to deliver
            // the server's bytes between frames.
            Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>
    /// Presses Play and waits for the world's two players; the refresh waits refreshSecond.
    /// </summary>
    void Play(float refreshSecond = 1000)
    {
        Program.Command("play");
        Host.Step(0);
        // refreshSecond is set after the play step has created AppLogic. The default of 1000 keeps
        // the periodic refresh out of most tests, while RefreshReplacesWhatTheClientShows passes
        // 0.1 to see it act.
        AppLogic.instance.refreshSecond = refreshSecond;
        Assert.True(Until(() => PlayerManager.instance.playerArray.Count == 2));
    }

    /// <summary>
    /// A line typed at the server, then steps until the client shows it.
    /// </summary>
    void Typed(string line, Func<bool> shown)
    {
        server.Send(line);
        Assert.True(Until(shown));
    }

    static void Click(string point)
    {
        // The tests' points are tile coordinates times 3.5, as the camera stub maps (x, y) to (x,
        // 0, -y). For example, "7 3.5" hits tile (2, 1) at (7, 0, -3.5).
        Program.Command("click " + point);
        Host.Step(0.02f);
    }

    /// <summary>
    /// mapArray is indexed row first, so Tile(x, y) reads [y][x].
    /// </summary>
    static Map.MapResource Tile(int x, int y)
    {
        return Map.instance.mapArray[y][x];
    }

    static playerInfo Player(int number)
    {
        return PlayerManager.instance.playerArray[number];
    }

    static string[] Texts(GameObject obj)
    {
        return obj.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
    }

    static string[] Shown(string start)
    {
        // The tests pass an object name, sometimes followed by a position in the invariant (x, y,
        // z) form Vector3.ToString writes.
        return Host.Print().Split('\n').Where(line => line.StartsWith(start)).ToArray();
    }

    /// <summary>
    /// A raw peer in place of the server stand-in, on the port typed into the init screen.
    /// </summary>
    static Socket Peer(bool reference)
    {
        // Binding port 0 on loopback picks a free port, which is typed into the init screen before
        // play.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        InitScene.instance.port.text = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        Program.Command("play");
        Host.Step(0);
        // reference is set after the play step and before the connection is accepted.
        NetworkManager.instance.reference = reference;
        // Pending turns true once the client has connected, so the accept below does not block.
        Assert.True(Until(listener.Pending));
        Socket peer = listener.AcceptSocket();
        // Stopping the listener closes only the listening socket; the accepted peer stays open.
        listener.Stop();
        return peer;
    }

    /// <summary>
    /// Appends whatever bytes are available at each step, as ASCII, until the text ends with end.
    /// On timeout it returns what arrived, so the caller's Assert.Equal shows the partial text.
    /// </summary>
    static string Receive(Socket peer, string end)
    {
        string received = "";
        Until(() =>
        {
            if (peer.Available > 0)
            {
                byte[] bytes = new byte[peer.Available];
                received += Encoding.ASCII.GetString(bytes, 0, peer.Receive(bytes));
            }
            return received.EndsWith(end);
        });
        return received;
    }

    [Fact]
    public void ConnectAnswersWelcomeThenAsksTheMapSize()
    {
        Socket peer = Peer(true);
        peer.Send(Encoding.ASCII.GetBytes("WELCOME\n"));

        Assert.Equal("GRAPHIC\nmsz\n", Receive(peer, "msz\n"));
        Assert.DoesNotContain("Loading bar", Host.Print());
    }

    [Fact]
    public void ClosedConnectionReturnsToTheInitScreen()
    {
        Socket peer = Peer(true);
        peer.Send(Encoding.ASCII.GetBytes("WELCOME\n"));
        Receive(peer, "msz\n");
        peer.Close();

        Assert.True(Until(() => Host.scene == "InitGame"));
    }

    [Fact]
    public void CrlfModeAndALineSplitAcrossReceives()
    {
        Socket peer = Peer(false);
        // The map size is cut after "msz 2". The client must keep the partial line until " 1\r\n"
        // completes "msz 2 1", a width of 2, and only then ask for mct.
        peer.Send(Encoding.ASCII.GetBytes("WELCOME\r\nmsz 2"));
        Assert.Equal("\r\nmsz\r\n", Receive(peer, "msz\r\n"));
        peer.Send(Encoding.ASCII.GetBytes(" 1\r\n"));

        Assert.Equal("mct\r\n", Receive(peer, "mct\r\n"));
        Assert.Equal(2, Map.instance.mapArray[0].Count);
    }

    [Fact]
    public void MapShowsTilesWithTheirResourceModels()
    {
        Play();

        // world.txt's map is 3 rows of 4 tiles. Tile (2, 1) sits at x 7 and z -3.5: 3.5 units per
        // tile, with rows going toward negative z.
        Assert.Equal(3, Map.instance.mapArray.Count);
        Assert.Equal(4, Map.instance.mapArray[2].Count);
        Assert.Equal(new Vector3(7, 0, -3.5f), Tile(2, 1).tiles.transform.position);
        // Stock counts follow Resource order, and a model is active exactly where its count is
        // non-zero: 2, 0, 1 gives true, false, true.
        Assert.Equal(new int[] { 2, 0, 1, 0, 0, 1, 0 }, Tile(2, 1).stock.Values);
        Assert.Equal(new bool[] { true, false, true, false, false, true, false }, Tile(2, 1).stockModel.Values.Select(model => model.activeSelf));
    }

    [Fact]
    public void TeamsAreListedWithTheirPlayerCounts()
    {
        Play();
        Assert.Equal(new string[] { "red", "1" }, Texts(Team.instance.teamManager["red"]));
        Assert.Equal(new string[] { "blue", "1" }, Texts(Team.instance.teamManager["blue"]));

        Typed("tna green", () => Team.instance.teamManager.ContainsKey("green"));
        Assert.Equal(new string[] { "green", "0" }, Texts(Team.instance.teamManager["green"]));
    }

    [Fact]
    public void PlayersAreShownMovedAndUpdated()
    {
        Play();
        Assert.Equal(Tile(1, 1).tiles.transform.position, Player(1).model.transform.position);
        // -90 is the angle OrientationToAngle gives North.
        Assert.Equal(Quaternion.AngleAxis(-90, Vector3.up), Player(1).model.transform.rotation);

        // pnw puts player 3 at x 0, y 2 with orientation 4, which is West and 180 degrees, at
        // level 1 in team red, so red's count goes from 1 to 2.
        Typed("pnw 3 0 2 4 1 red", () => PlayerManager.instance.playerArray.ContainsKey(3));
        Assert.Equal(Tile(0, 2).tiles.transform.position, Player(3).model.transform.position);
        Assert.Equal(Quaternion.AngleAxis(180, Vector3.up), Player(3).model.transform.rotation);
        Assert.Equal("2", Texts(Team.instance.teamManager["red"])[1]);

        // ppo moves player 1 to (2, 2) facing 2, East, which is 0 degrees, and plv sets level 3.
        server.Send("ppo 1 2 2 2");
        server.Send("plv 1 3");
        // pin gives the player, x, y and then seven counts in Resource order. Only this last line
        // is awaited, so the test relies on the three lines being applied in the order sent.
        Typed("pin 1 2 2 9 0 0 0 0 0 1", () => Player(1).inventory[Resource.FOOD] == 9);
        Assert.Equal(Tile(2, 2).tiles.transform.position, Player(1).model.transform.position);
        Assert.Equal(Quaternion.AngleAxis(0, Vector3.up), Player(1).model.transform.rotation);
        Assert.Equal(3, Player(1).level);
        Assert.Equal(new int[] { 9, 0, 0, 0, 0, 0, 1 }, Player(1).inventory.Values);
    }

    [Fact]
    public void RefreshReplacesWhatTheClientShows()
    {
        Play(0.1f);
        // These local edits are expected to be overwritten within a few 0.1 s refreshes by the
        // server's state: food 1 on tile (0, 0), player 1 back at x 1 and level 2, holding 5 food.
        Map.instance.SetResource(0, 0, Resource.FOOD, 7);
        PlayerManager.instance.SetPlayerPosition(1, 0, 0, Orientation.South);
        PlayerManager.instance.SetPlayerLevel(1, 9);

        Assert.True(Until(() => Tile(0, 0).stock[Resource.FOOD] == 1 && Player(1).x == 1 && Player(1).level == 2 && Player(1).inventory[Resource.FOOD] == 5));
    }

    [Fact]
    public void ChatShowsPlayerAndServerMessagesInTheirAreas()
    {
        Play();
        server.Send("pbc 1 hello");
        server.Send("smg first");
        Typed("smg second", () => Chat.instance.aeraServeur.transform.childCount == 2);

        Transform players = Chat.instance.aera.transform;
        Transform messages = Chat.instance.aeraServeur.transform;
        Assert.Equal(new string[] { "Player 1 hello" }, Texts(Chat.instance.aera));
        // Rows in a chat area start at -35 and go 30 down each, so the second server message sits
        // at -65.
        Assert.Equal(-35, players.GetChild(0).localPosition.y);
        Assert.Equal(new string[] { "first", "second" }, Texts(Chat.instance.aeraServeur));
        Assert.Equal(new float[] { -35, -65 }, new float[] { messages.GetChild(0).localPosition.y, messages.GetChild(1).localPosition.y });
        Assert.Equal(45, Chat.instance.aeraServeur.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void DropAndPickUpMoveOneUnitBetweenPlayerAndTile()
    {
        Play();
        Typed("pin 1 1 1 5 1 0 0 0 0 0", () => Player(1).inventory[Resource.FOOD] == 5);
        // The food model is taken before the drop so the same object can be seen switched on and
        // off.
        GameObject food = Tile(1, 1).stockModel[Resource.FOOD];

        // pdr and pgt name resource 0, FOOD, and move one unit: the player goes 5 → 4 → 5 and the
        // tile 0 → 1 → 0.
        Typed("pdr 1 0", () => Tile(1, 1).stock[Resource.FOOD] == 1);
        Assert.Equal(4, Player(1).inventory[Resource.FOOD]);
        Assert.True(food.activeSelf);
        Typed("pgt 1 0", () => Tile(1, 1).stock[Resource.FOOD] == 0);
        Assert.Equal(5, Player(1).inventory[Resource.FOOD]);
        Assert.False(food.activeSelf);
    }

    [Fact]
    public void IncantationPlaysOnItsTileAndReleasesThePlayers()
    {
        Play();
        IncantationParticles success = Tile(1, 1).tiles.GetComponent<IncantationParticles>();
        IncantationParticles failure = Tile(3, 2).tiles.GetComponent<IncantationParticles>();
        Animator animator = Player(1).model.GetComponent<Animator>();

        // pic gives x 1, y 1, level 2 and player 1. While incanting, the player's animator holds y
        // at 1; pie then sets it to -1 and swaps start particles for success or failure.
        Typed("pic 1 1 2 1", () => success.StartParticules.isPlaying);
        Assert.Equal(1, animator.GetInteger("y"));
        Typed("pie 1 1 1", () => success.SuccessParticules.isPlaying);
        Assert.False(success.StartParticules.isPlaying);
        Assert.Equal(-1, animator.GetInteger("y"));

        server.Send("pic 3 2 1 2");
        // pie's last field 0 marks a failed incantation, on tile (3, 2), so only the failure
        // particles play there.
        Typed("pie 3 2 0", () => failure.FailedParticules.isPlaying);
        Assert.False(failure.SuccessParticules.isPlaying);
    }

    [Fact]
    public void EggsAreLaidHatchedAndRemoved()
    {
        server.Send("eht 1");
        Play();
        // Hatched eggs sit 0.26 above their tile. Egg 1 is on tile (2, 0), x 7 and z 0, which is
        // also where edi plays Death below.
        Assert.True(Until(() => Shown("Hatched egg(Clone) (7, 0.26,").Length == 1));

        // enw lays egg 2 by player 1 at x 0, y 2, giving (0 × 3.5, 0.26, -2 × 3.5) = (0, 0.26,
        // -7).
        Typed("enw 2 1 0 2", () => Shown("Egg(Clone) (0, 0.26, -7)").Length == 1);
        Typed("eht 2", () => Shown("Egg(Clone)").Length == 0);
        Assert.Single(Shown("Hatched egg(Clone) (0, 0.26, -7)"));
        // The prefix "Hatched egg(Clone)" matches both eggs, so the count falling from 2 to 1
        // shows ebo removed egg 2.
        Typed("ebo 2", () => Shown("Hatched egg(Clone)").Length == 1);
        Typed("edi 1", () => Host.Print().Contains("Death (7, 0.26, 0) playing"));
        Assert.True(Until(() => Shown("Hatched egg(Clone)").Length == 0));
    }

    [Fact]
    public void ExpulsionPlaysAndDeathRemovesThePlayer()
    {
        Play();
        ParticleSystem expulsion = Player(1).model.GetComponentInChildren<ParticleSystem>();

        Typed("pex 1", () => expulsion.isPlaying);
        Typed("pdi 2", () => !PlayerManager.instance.playerArray.ContainsKey(2));
        Assert.Single(Shown("Player(Clone)"));
        expulsion.Stop();
        // A pex for the player just removed is given one step after a short sleep. The pex 1 that
        // follows must still be handled.
        server.Send("pex 2");
        Thread.Sleep(50);
        Host.Step(0.02f);
        Typed("pex 1", () => expulsion.isPlaying);
    }

    [Fact]
    public void EndOfGameShowsTheWinner()
    {
        Play();

        // The winner's team name is followed directly by "IS THE WINNER".
        Typed("seg red", () => Host.Print().Contains("\"redIS THE WINNER\""));
        Assert.Equal("EndGame", Host.scene);
    }

    [Fact]
    public void ClickOnATileTogglesItsPanel()
    {
        Play();
        TilesInventory first = Tile(0, 0).tiles.GetComponent<TilesInventory>();
        TilesInventory second = Tile(2, 1).tiles.GetComponent<TilesInventory>();

        Click("0 0");
        Assert.True(first.isActive);
        // The tile panel lists the seven counts in Resource order, then the tile's coordinates.
        Assert.Equal(new string[] { "1", "0", "0", "0", "0", "0", "0", "X : 0", "Y : 0" }, Texts(first.inventoryUI));
        Assert.Equal("Outline", first.GetComponent<MeshRenderer>().material.shader.name);
        // Selecting another tile closes the first panel and sets its shader back from Outline to
        // Standard. Clicking the open tile again closes it.
        Click("7 3.5");
        Assert.False(first.isActive);
        Assert.Equal("Standard", first.GetComponent<MeshRenderer>().material.shader.name);
        Assert.True(second.isActive);
        Click("7 3.5");
        Assert.False(second.isActive);
    }

    [Fact]
    public void ClickOnAPlayerTogglesItsPanel()
    {
        Play();
        Typed("pin 1 1 1 5 1 0 0 0 0 0", () => Player(1).inventory[Resource.FOOD] == 5);
        PlayerInventory inventory = Player(1).model.GetComponent<PlayerInventory>();

        Click("0 0");
        // "3.5 3.5" hits player 1's model on tile (1, 1). Showing the player's panel also closes
        // tile (0, 0)'s panel.
        Click("3.5 3.5");
        Assert.False(Tile(0, 0).tiles.GetComponent<TilesInventory>().isActive);
        Assert.Equal(new string[] { "5", "1", "0", "0", "0", "0", "0", "Player 1", "Level: 2", "Team: red" }, Texts(inventory.inventoryUI));
        Assert.Equal("Outline", inventory.materialGetter.GetComponent<SkinnedMeshRenderer>().material.shader.name);
        Click("3.5 3.5");
        Assert.False(inventory.isActive);
    }
}
