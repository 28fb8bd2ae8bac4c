// Stand-in for the networking plug-in's cloud room service, written for this project; not the
// maker's code. Rooms by name, on loopback, one JSON object a line:
// dotnet run --project stubs/Photon [port]
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Photon
{
    public static class RoomServer
    {
        class Room
        {
            public string Name;
            public int MaxPlayers;
            public JsonNode Properties;
            public readonly List<Member> Members = new List<Member>();
        }

        class Member
        {
            public StreamWriter Writer;
            public Room Room;
        }

        static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        public static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 5055);
            listener.Start();
            System.Console.WriteLine("room server listening on " + listener.LocalEndpoint);
            Listen(listener);
        }

        /// <summary>
        /// Serves the clients of a listener that has been started.
        /// </summary>
        public static void Listen(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// A dropped connection leaves its room.
        /// </summary>
        static void Serve(TcpClient client)
        {
            var member = new Member { Writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
            var reader = new StreamReader(client.GetStream());
            try
            {
                for (string line; (line = reader.ReadLine()) != null; )
                {
                    lock (rooms)
                        Handle(member, JsonNode.Parse(line));
                }
            }
            catch (IOException)
            {
            }
            lock (rooms)
                Leave(member);
            client.Close();
        }

        static void Handle(Member member, JsonNode message)
        {
            string name = (string)message["room"];
            switch ((string)message["type"])
            {
                case "create":
                    // A create without a room name gets no generated name here, unlike Photon,
                    // whose server names such a room itself.
                    if (rooms.ContainsKey(name))
                        Fail(member, "createFailed", 32766, "A room of that name exists");
                    else
                        Enter(member, rooms[name] = new Room { Name = name, MaxPlayers = (int)message["max"], Properties = message["properties"] });
                    break;
                case "join":
                    // A MaxPlayers of 0 makes every join fail here, since any count is at least 0,
                    // unlike Photon, where 0 means no limit.
                    if (!rooms.TryGetValue(name, out Room room))
                        Fail(member, "joinFailed", 32758, "No room of that name");
                    else if (room.Members.Count >= room.MaxPlayers)
                        Fail(member, "joinFailed", 32765, "The room is full");
                    else
                        Enter(member, room);
                    break;
                case "leave":
                    Leave(member);
                    break;
                case "rpc":
                    foreach (Member other in member.Room?.Members.Where(m => m != member) ?? Enumerable.Empty<Member>())
                        Send(other, message);
                    break;
            }
        }

        static void Enter(Member member, Room room)
        {
            Leave(member);
            member.Room = room;
            room.Members.Add(member);
            Send(member, new JsonObject { ["type"] = "joined", ["count"] = room.Members.Count, ["properties"] = room.Properties.DeepClone() });
            Count(room);
        }

        static void Leave(Member member)
        {
            Room room = member.Room;
            if (room == null)
                return;
            member.Room = null;
            room.Members.Remove(member);
            if (room.Members.Count == 0)
                rooms.Remove(room.Name);
            Count(room);
        }

        /// <summary>
        /// Tells the room's members how many they are.
        /// </summary>
        static void Count(Room room)
        {
            foreach (Member member in room.Members)
                Send(member, new JsonObject { ["type"] = "count", ["count"] = room.Members.Count });
        }

        static void Fail(Member member, string type, int code, string message)
        {
            Send(member, new JsonObject { ["type"] = type, ["code"] = code, ["message"] = message });
        }

        static void Send(Member member, JsonNode message)
        {
            try
            {
                member.Writer.WriteLine(message.ToJsonString());
            }
            catch (IOException)
            {
            }
        }
    }
}
