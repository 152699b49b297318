// Stand-in for the game server: not the game. It holds a world made of the server's own message
// lines, answers the graphical client's requests from it, and applies each line typed at it to the
// world and sends it to every connected client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class Server
{
    class Player
    {
        public int x;
        public int y;
        public int orientation;
        public int level;
        public string team;
        public int[] inventory = new int[7];
    }

    class Egg
    {
        public int x;
        public int y;
        public string team;
        public bool hatched;
    }

    int width;
    int height;
    Dictionary<(int, int), int[]> tiles = new Dictionary<(int, int), int[]>();
    List<string> teams = new List<string>();
    SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
    SortedDictionary<int, Egg> eggs = new SortedDictionary<int, Egg>();
    List<StreamWriter> clients = new List<StreamWriter>();
    TcpListener listener;

    public Server(string worldFile)
    {
        foreach (string line in File.ReadAllLines(worldFile))
        {
            Apply(line);
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1 at port (0: a free one) and returns the port.
    /// </summary>
    public int Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        listener.Stop();
        lock (clients)
        {
            foreach (StreamWriter client in clients)
            {
                client.BaseStream.Close();
            }
        }
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
            // The listener was stopped.
        }
    }

    void Serve(TcpClient client)
    {
        StreamReader reader = new StreamReader(client.GetStream());
        StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
        lock (clients)
        {
            clients.Add(writer);
            writer.WriteLine("WELCOME");
        }
        try
        {
            // The client's first line is its greeting.
            reader.ReadLine();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (clients)
                {
                    foreach (string answer in Answer(line))
                    {
                        writer.WriteLine(answer);
                    }
                }
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
            // The client or the server closed the connection.
        }
        lock (clients)
        {
            clients.Remove(writer);
        }
        client.Close();
    }

    /// <summary>
    /// Applies the line to the world and sends it as it is to every connected client.
    /// </summary>
    public void Send(string line)
    {
        lock (clients)
        {
            Apply(line);
            foreach (StreamWriter client in clients)
            {
                try
                {
                    client.WriteLine(line);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    // That client is gone; Serve removes it.
                }
            }
        }
    }

    int[] Stock(int x, int y)
    {
        if (!tiles.TryGetValue((x, y), out int[] stock))
            tiles[(x, y)] = stock = new int[7];
        return stock;
    }

    static void Move(int[] from, int[] to, int resource)
    {
        from[resource]--;
        to[resource]++;
    }

    /// <summary>
    /// Lines that only tell of an event (pex, pbc, pic, seg...) change nothing here.
    /// </summary>
    void Apply(string line)
    {
        string[] words = line.Split(' ');
        int[] numbers = words.Skip(1).Select(word => int.TryParse(word, out int value) ? value : 0).ToArray();
        players.TryGetValue(numbers.FirstOrDefault(), out Player player);
        switch (words[0])
        {
            case "msz":
                width = numbers[0];
                height = numbers[1];
                break;
            case "bct":
                Array.Copy(numbers, 2, Stock(numbers[0], numbers[1]), 0, 7);
                break;
            case "tna":
                teams.Add(words[1]);
                break;
            case "pnw":
                players[numbers[0]] = new Player { x = numbers[1], y = numbers[2], orientation = numbers[3], level = numbers[4], team = words[6] };
                break;
            case "ppo":
                player.x = numbers[1];
                player.y = numbers[2];
                player.orientation = numbers[3];
                break;
            case "plv":
                player.level = numbers[1];
                break;
            case "pin":
                player.x = numbers[1];
                player.y = numbers[2];
                Array.Copy(numbers, 3, player.inventory, 0, 7);
                break;
            case "pdr":
                Move(player.inventory, Stock(player.x, player.y), numbers[1]);
                break;
            case "pgt":
                Move(Stock(player.x, player.y), player.inventory, numbers[1]);
                break;
            case "pdi":
                players.Remove(numbers[0]);
                break;
            case "enw":
                eggs[numbers[0]] = new Egg { x = numbers[2], y = numbers[3], team = players[numbers[1]].team };
                break;
            case "eht":
                eggs[numbers[0]].hatched = true;
                break;
            case "ebo":
            case "edi":
                eggs.Remove(numbers[0]);
                break;
        }
    }

    IEnumerable<string> Answer(string request)
    {
        string[] words = request.Split(' ');
        Player player = null;
        if (words.Length > 1 && int.TryParse(words[1], out int number))
            players.TryGetValue(number, out player);
        switch (words[0])
        {
            case "msz":
                return new[] { "msz " + width + " " + height };
            case "mct":
                return Enumerable.Range(0, width * height).Select(i => "bct " + i % width + " " + i / width + " " + string.Join(" ", Stock(i % width, i / width)));
            case "tna":
                return teams.Select(team => "tna " + team);
            case "lpi":
                return players.Select(entry => "lpi " + entry.Key + " " + entry.Value.x + " " + entry.Value.y + " " + entry.Value.orientation + " " + entry.Value.level + " " + entry.Value.team);
            case "lei":
                return eggs.Select(entry => "lei " + entry.Key + " " + entry.Value.x + " " + entry.Value.y + " " + entry.Value.team + " " + (entry.Value.hatched ? 1 : 0));
            case "ppo" when player != null:
                return new[] { "ppo " + words[1] + " " + player.x + " " + player.y + " " + player.orientation };
            case "plv" when player != null:
                return new[] { "plv " + words[1] + " " + player.level };
            case "pin" when player != null:
                return new[] { "pin " + words[1] + " " + player.x + " " + player.y + " " + string.Join(" ", player.inventory) };
            default:
                return new[] { "suc" };
        }
    }

    /// <summary>
    /// Arguments: the port and the world file; each line typed afterwards is sent.
    /// </summary>
    public static void Main(string[] args)
    {
        Server server = new Server(args[1]);
        server.Start(int.Parse(args[0]));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            server.Send(line);
        }
        Thread.Sleep(Timeout.Infinite);
    }
}
