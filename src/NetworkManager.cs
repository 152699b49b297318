using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Text;

/// <summary>
/// Owns the TCP link to the game server: connects on a worker thread, then on each frame polls the
/// socket, splits incoming text into newline-terminated commands and flushes queued outgoing
/// commands.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Chooses the line terminator for both directions: "\n" when true, "\r\n" when false, and
    /// whether the handshake reply is "GRAPHIC" or an empty line.
    /// </summary>
    public bool reference = true;

    public static NetworkManager instance;

    private ArrayList writeList = new ArrayList();
    private ArrayList readList = new ArrayList();
    private ArrayList exceptionList = new ArrayList();

    private string readBuffer = "";
    private string writeBuffer = "";

    private Socket socket;
    private IPAddress ip;
    private int port;
    public bool isConnected = false;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Runs on a worker thread and retries every 500 ms until the connect succeeds, so it never
    /// returns while the server is unreachable.
    /// </summary>
    public void Connection()
    {
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            socket.Connect(new IPEndPoint(ip, port));
        }
        catch (SocketException)
        {
            Debug.Log("No connection");
            socket.Close();
            Thread.Sleep(500);
            // Each failed attempt recurses, so a long outage keeps adding stack frames on this
            // thread.
            Connection();
            return;
        }
        // Set last, because Update only touches the socket once this is true.
        isConnected = true;
    }

    /// <summary>
    /// ipAddr must be a literal address; IPAddress.Parse throws on a host name, and it does so
    /// before any thread is started.
    /// </summary>
    public void InitNetWork(string ipAddr, int portNumber)
    {
        ip = IPAddress.Parse(ipAddr);
        port = portNumber;

        // Keeps the blocking connect and its retry sleeps off the main thread, so frames keep
        // rendering while it waits.
        Thread thread = new Thread(Connection);
        thread.Start();
    }

    /// <summary>
    /// Only queues the text; nothing is sent until the next Update finds the socket writable.
    /// </summary>
    public void SendCommand(string message)
    {
        writeBuffer = writeBuffer + message + (reference ? "\n" : "\r\n");
    }

    /// <summary>
    /// Receives one full line with its terminator and dispatches on the first word, passing the
    /// rest as raw strings; a line with fewer fields than its case reads throws
    /// IndexOutOfRangeException.
    /// </summary>
    void AppLogicCommand(string buffer)
    {
        Debug.Log(buffer);
        // Splitting on '\n' and '\r' as well leaves one or two empty trailing entries, so each
        // field index stays the same under either terminator.
        string[] tabString = buffer.Split(new char[] { ' ', '\n', '\r' });
        Debug.Log(tabString[0]);
        switch (tabString[0])
        {
            case "msz":
                // MSZ X Y : map size.
                AppLogic.instance.SetMapSize(tabString[1], tabString[2]);
                break;
            case "bct":
                // BCT X Y q0 q1 q2 q3 q4 q5 q6 : direct access to request tile.
                AppLogic.instance.SetTileContent(tabString[1], tabString[2],
                    tabString[3], tabString[4], tabString[5], tabString[6],
                    tabString[7], tabString[8], tabString[9]);
                break;
            case "tna":
                // TNA name : direct display of team.
                AppLogic.instance.SetNewTeam(tabString[1]);
                // Team name
                break;
            case "pnw":
                AppLogic.instance.SetNewPlayer(tabString[1], tabString[2],
                    tabString[3], tabString[4], tabString[5], tabString[6]);
                // Sent if a player connect.
                break;
            case "ppo":
                AppLogic.instance.SetPlayerPosition(tabString[1], tabString[2], tabString[3], tabString[4]);
                // Player position update
                break;
            case "plv":
                AppLogic.instance.SetPlayerLevel(tabString[1], tabString[2]);
                // Player level update
                break;
            case "pin":
                AppLogic.instance.SetPlayerInventory(tabString[1], tabString[2], tabString[3],
                    tabString[4], tabString[5], tabString[6], tabString[7],
                    tabString[8], tabString[9], tabString[10]);
                // Display player inventory
                break;
            case "pex":
                AppLogic.instance.ExpulsePlayer(tabString[1]);
                // Expulsion order.
                break;
            case "pbc":
                AppLogic.instance.Broadcast(tabString[1], string.Join(" ", tabString, 2, tabString.Length - 2).TrimEnd());
                // Broadcasting message.
                break;
            case "pic":
                Debug.Log("ARRAY 1 : " + tabString[1]);
                Debug.Log("ARRAY 2 : " + tabString[2]);
                Debug.Log("ARRAY 3 : " + tabString[3]);
                Debug.Log("ARRAY 4 : " + tabString[4]);
                AppLogic.instance.StartIncantation(tabString[1], tabString[2], tabString[3],
                    tabString[4]);
                // Incantation with player showing.
                break;
            case "pie":
                AppLogic.instance.EndIncantation(tabString[1],
                    tabString[2], tabString[3]);
                // Incantation ended with the result showing.
                break;
            case "pfk":
                AppLogic.instance.EggLaying(tabString[1]);
                // player fork.
                break;
            case "pdr":
                AppLogic.instance.RessourceDropping(tabString[1], tabString[2]);
                // player dropped a ressource
                break;
            case "pgt":
                AppLogic.instance.RessourceCollecting(tabString[1], tabString[2]);
                // player collect resources.
                break;
            case "pdi":
                AppLogic.instance.PlayerDeath(tabString[1]);
                // player died
                break;
            case "enw":
                AppLogic.instance.EggLaid(tabString[1], tabString[2], tabString[3], tabString[4]);
                // a player just laid an egg.
                break;
            case "eht":
                AppLogic.instance.EggHatching(tabString[1]);
                // egg hatching.
                break;
            case "ebo":
                AppLogic.instance.PlayerConnectEgg(tabString[1]);
                // a player just connected to an egg.
                break;
            case "edi":
                AppLogic.instance.EggDeath(tabString[1]);
                // egg death.
                break;
            case "sgt":
                AppLogic.instance.TimeUnitRequest(tabString[1]);
                // time unit request.
                break;
            case "sst":
                AppLogic.instance.TimeUnitModification(tabString[1]);
                // Time unit modification.
                break;
            case "seg":
                AppLogic.instance.EndGame(tabString[1]);
                // End of game
                break;
            case "smg":
                AppLogic.instance.ServerMessage(string.Join(" ", tabString, 1, tabString.Length - 1).TrimEnd());
                // Message fromserve.
                break;
            case "suc":
                AppLogic.instance.UnknownCommand();
                // Unknown command.
                break;
            // Server greeting; the client identifies itself by its reply before any game data
            // arrives.
            case "WELCOME":
                AppLogic.instance.state = 1; // Can start game
                if (reference)
                    SendCommand("GRAPHIC");
                else
                    SendCommand("");
                break;
            case "lpi":
                AppLogic.instance.SetNewPlayer(tabString[1], tabString[2],
                    tabString[3], tabString[4], tabString[5], tabString[6]);
                // Sent if a player connect.
                break;
            case "lei":
                AppLogic.instance.AddEgg(tabString[1], tabString[2],
                    tabString[3], tabString[4], tabString[5]);
                // Adds an egg.
                break;
        }
    }

    /// <summary>
    /// One poll per frame: gather readable bytes, dispatch complete lines, flush queued writes,
    /// then close when the server closes or on socket error.
    /// </summary>
    void Update()
    {
        if (!isConnected)
            return;

        // Look for data to read/write
        writeList.Clear();
        readList.Clear();
        exceptionList.Clear();
        writeList.Add(socket);
        readList.Add(socket);
        exceptionList.Add(socket);

        // Timeout is in microseconds, so a frame waits at most 0.5 ms here.
        Socket.Select(readList, writeList,
            exceptionList, 500);

        if (readList.Count > 0)
        {
            byte[] bytesReceived = new byte[1024];
            // A readable socket that returns 0 bytes means the peer closed: back to the start scene.
            int nBytes = socket.Receive(bytesReceived);

            if (nBytes > 0)
            {
                readBuffer += Encoding.Default.GetString(bytesReceived, 0, nBytes);
            }
            else
            {
                socket.Close();
                SceneManager.LoadScene("InitGame");
                return;
            }

            // Loops because a single receive can hold several commands; a partial last line stays
            // buffered until the rest arrives.
            while (readBuffer.Contains(reference ? "\n" : "\r\n"))
            {
                // Find the /n position
                int delimeterPos = readBuffer.IndexOf('\n');
                // Left side for first command in case multiple commands
                // were sent
                string buffer = readBuffer.Substring(0, delimeterPos + 1);
                Debug.Log("EZ : " + buffer);
                readBuffer = readBuffer.Substring(delimeterPos + 1);
                AppLogicCommand(buffer);
                Debug.Log(readBuffer);
            }
        }

        if (writeList.Count > 0)
        {
            // Sends each queued line separately; once the buffer is empty the loop ends until
            // SendCommand adds more.
            while (writeBuffer.Contains(reference ? "\n" : "\r\n"))
            {
                // Find the /n position
                int delimeterPos = writeBuffer.IndexOf('\n');
                // Left side for first command in case multiple commands
                // were sent

                // Convert the command + carriage return to byte[]
                byte[] sendBytes = Encoding.ASCII.GetBytes(writeBuffer.ToCharArray(),
                    0, delimeterPos + 1);
                Debug.Log(writeBuffer);

                // Send the bytes to the server
                socket.Send(sendBytes);
                writeBuffer = writeBuffer.Substring(delimeterPos + 1);
            }
        }

        // Any socket error drops the connection and goes back to the start scene.
        if (exceptionList.Count > 0)
        {
            //Close the connection on the Network Stream
            socket.Close();

            SceneManager.LoadScene("InitGame");

        }
    }
}
