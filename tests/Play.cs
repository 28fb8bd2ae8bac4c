using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Photon;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-ins are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the scripts in the example's scenes, driven by the host's commands with frames stepped
/// without sleeping. Each test starts from nothing, in a folder of its own, with the room server
/// of this run named by PUN_SERVER.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly int Port = StartServer();
    static readonly TextWriter Console = System.Console.Out;

    protected readonly StringWriter Output = new StringWriter();
    protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Engine.Reset();
        PhotonNetwork.Disconnect();
        PhotonNetwork.OfflineMode = false;
        Environment.SetEnvironmentVariable("PUN_SERVER", "localhost:" + Port);
        Application.dataPath = Path.Combine(Folder, "Data");
        Screen.width = 1920;
        Screen.height = 1080;
        System.Console.SetOut(Output);
        Engine.Register(Scenes.Build);
    }

    public void Dispose()
    {
        System.Console.SetOut(Console);
        PhotonNetwork.Disconnect();
    }

    static int StartServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() => RoomServer.Listen(listener)) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    protected static int Scene
    {
        get { return SceneManager.GetActiveScene().buildIndex; }
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static GameObject Named(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>
    /// The displays of the cards in the hand, in order.
    /// </summary>
    protected static CardDisplay[] Hand()
    {
        Transform hand = Named("Hand").transform;
        return Enumerable.Range(0, hand.childCount).Select(i => hand.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>()).ToArray();
    }

    protected static string Text(string name)
    {
        return Named(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// The table with the opponent present, as the room would tell it, and one card of that id in
    /// the hand.
    /// </summary>
    protected static GameTable Table(int card)
    {
        Open(2);
        Find<Move>().IsOtherPlayerConnected = true;
        GameTable table = Find<GameTable>();
        table.TakeCard(1);
        Hand()[0].myId = card;
        return table;
    }

    protected static void Put(GameTable table, int lane, int card)
    {
        table.Lines[lane] = card;
        table.CardUpdate(lane, card);
    }

    protected void AddCard(string folder, string data)
    {
        string path = Path.Combine(Folder, "CustomCards", folder);
        Directory.CreateDirectory(path);
        File.WriteAllText(Path.Combine(path, "CardData.txt"), data);
        // A PNG's header, which is all that is read of it.
        File.WriteAllBytes(Path.Combine(path, "icon.png"), Convert.FromHexString("89504E470D0A1A0A0000000D4948445200000004000000030802000000000000000000000049444154"));
    }

    protected static void Open(int scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(Host.FrameTime);
    }

    /// <summary>
    /// Types each command and runs its frames.
    /// </summary>
    protected static void Type(params string[] lines)
    {
        foreach (string line in lines)
            Frames(Host.Do(line));
    }

    /// <summary>
    /// Runs frames until the server's answer has come.
    /// </summary>
    protected static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Frames(1);
            Thread.Sleep(4);
        }
        Assert.True(done());
    }

    /// <summary>
    /// The player hosts a room from the menu and the other player joins it.
    /// </summary>
    protected static Peer HostWithPeer(string room, string abilities = "true")
    {
        Open(0);
        Type("click Host", "use \"Room Code\" " + room, "use Abilities " + abilities, "use Create");
        Until(() => Scene == 2);
        var peer = new Peer("join", room);
        Until(() => Find<Move>().IsOtherPlayerConnected);
        return peer;
    }

    /// <summary>
    /// The other player, speaking to the room server as the plug-in does.
    /// </summary>
    protected sealed class Peer : IDisposable
    {
        readonly TcpClient client = new TcpClient("localhost", Port) { ReceiveTimeout = 5000 };
        readonly StreamReader reader;

        public Peer(string type, string room)
        {
            reader = new StreamReader(client.GetStream());
            Send("{\"type\":\"" + type + "\",\"room\":\"" + room + "\",\"max\":2,\"properties\":{\"Allow ability\":true}}");
            Expect("\"joined\"");
        }

        public void Send(string line)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(line + "\n");
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public void Rpc(string method, string args)
        {
            Send("{\"type\":\"rpc\",\"method\":\"" + method + "\",\"args\":" + args + "}");
        }

        /// <summary>
        /// Reads what the server sends until a line holding the text comes.
        /// </summary>
        public string Expect(string text)
        {
            for (string line; (line = reader.ReadLine()) != null; )
            {
                if (line.Contains(text))
                    return line;
            }
            throw new EndOfStreamException(text);
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
