// Stand-in for the networking plug-in's client classes, written for this project from what src/
// calls; not the maker's code. It talks to the room server of this folder (Server.cs) with one
// JSON object a line.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// This stub defines only Others; the plug-in's RpcTarget has more targets, such as All and
    /// MasterClient.
    /// </summary>
    public enum RpcTarget
    {
        Others
    }

    public class PunRPC : System.Attribute
    {
    }

    public static class PhotonNetwork
    {
        static TcpClient client;
        static ConcurrentQueue<string> inbox;
        static MessagePump pump;

        /// <summary>
        /// Set true, the game counts as connected without a server.
        /// </summary>
        public static bool OfflineMode;
        /// <summary>
        /// Holds the server's host:port in this stub, where the plug-in gives a region code.
        /// </summary>
        public static string CloudRegion;
        public static bool InRoom;
        public static Room CurrentRoom;

        public static bool IsConnected
        {
            get { return OfflineMode || client != null; }
        }

        /// <summary>
        /// Connects to the server that the setting PUN_SERVER names (host:port).
        /// </summary>
        public static bool ConnectUsingSettings()
        {
            string server = System.Environment.GetEnvironmentVariable("PUN_SERVER") ?? "localhost:5055";
            try
            {
                client = new TcpClient(server.Split(':')[0], int.Parse(server.Split(':')[1]));
            }
            catch (SocketException)
            {
                return false;
            }
            CloudRegion = server;
            ConcurrentQueue<string> queue = inbox = new ConcurrentQueue<string>();
            queue.Enqueue("{\"type\":\"connected\"}");
            var reader = new System.IO.StreamReader(client.GetStream());
            new Thread(() =>
            {
                try
                {
                    for (string line; (line = reader.ReadLine()) != null; )
                        queue.Enqueue(line);
                }
                catch (System.Exception)
                {
                }
            }) { IsBackground = true }.Start();
            if (!pump)
            {
                var holder = new GameObject("Photon");
                Object.DontDestroyOnLoad(holder);
                pump = holder.AddComponent<MessagePump>();
            }
            return true;
        }

        public static void Disconnect()
        {
            client?.Close();
            client = null;
            inbox = null;
            InRoom = false;
            CurrentRoom = null;
        }

        /// <summary>
        /// This stub sends only the name, MaxPlayers and custom properties; IsVisible, IsOpen and
        /// CleanupCacheOnLeave are ignored, while in the plug-in they set whether the room is
        /// listed and open to joins.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            var properties = new JsonObject();
            foreach (KeyValuePair<object, object> property in roomOptions.CustomRoomProperties)
                properties[property.Key.ToString()] = JsonSerializer.SerializeToNode(property.Value);
            return Send(new JsonObject { ["type"] = "create", ["room"] = roomName, ["max"] = roomOptions.MaxPlayers, ["properties"] = properties });
        }

        public static bool JoinRoom(string roomName)
        {
            return Send(new JsonObject { ["type"] = "join", ["room"] = roomName });
        }

        /// <summary>
        /// becomeInactive is ignored in this stub; in the plug-in it lets the player leave as
        /// inactive and rejoin later.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive)
        {
            InRoom = false;
            CurrentRoom = null;
            return Send(new JsonObject { ["type"] = "leave" });
        }

        internal static bool Send(JsonObject message)
        {
            if (client == null || OfflineMode)
                return false;
            byte[] line = System.Text.Encoding.UTF8.GetBytes(message.ToJsonString() + "\n");
            client.GetStream().Write(line, 0, line.Length);
            return true;
        }

        internal static void Receive()
        {
            while (inbox != null && inbox.TryDequeue(out string line))
            {
                JsonNode message = JsonNode.Parse(line);
                MonoBehaviourPunCallbacks[] callbacks = Object.FindObjectsOfType<MonoBehaviourPunCallbacks>();
                switch ((string)message["type"])
                {
                    case "connected":
                        foreach (MonoBehaviourPunCallbacks callback in callbacks)
                            callback.OnConnectedToMaster();
                        break;
                    case "joined":
                        InRoom = true;
                        CurrentRoom = new Room { PlayerCount = (int)message["count"] };
                        foreach (KeyValuePair<string, JsonNode> property in message["properties"].AsObject())
                            CurrentRoom.CustomProperties[property.Key] = Plain(property.Value);
                        foreach (MonoBehaviourPunCallbacks callback in callbacks)
                            callback.OnJoinedRoom();
                        break;
                    case "count":
                        if (CurrentRoom != null)
                            CurrentRoom.PlayerCount = (int)message["count"];
                        break;
                    case "createFailed":
                        foreach (MonoBehaviourPunCallbacks callback in callbacks)
                            callback.OnCreateRoomFailed((short)message["code"], (string)message["message"]);
                        break;
                    case "joinFailed":
                        foreach (MonoBehaviourPunCallbacks callback in callbacks)
                            callback.OnJoinRoomFailed((short)message["code"], (string)message["message"]);
                        break;
                    case "rpc":
                        Call((string)message["method"], message["args"].AsArray());
                        break;
                }
            }
        }

        /// <summary>
        /// A room property comes back with its own type.
        /// </summary>
        static object Plain(JsonNode value)
        {
            switch (value.GetValueKind())
            {
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return (bool)value;
                case JsonValueKind.Number:
                    return (int)value;
                default:
                    return (string)value;
            }
        }

        /// <summary>
        /// Calls the [PunRPC] method of that name on the behaviours beside a PhotonView, each
        /// argument turned back into its parameter's type.
        /// </summary>
        static void Call(string methodName, JsonArray args)
        {
            // Unlike the plug-in, which runs an RPC only on the scripts beside the one PhotonView
            // it was sent for, this stub calls the method on every behaviour that sits beside any
            // PhotonView.
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetComponent<PhotonView>()))
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method?.GetCustomAttribute<PunRPC>() != null)
                    method.Invoke(behaviour, method.GetParameters().Select((p, i) => args[i].Deserialize(p.ParameterType)).ToArray());
            }
        }
    }

    /// <summary>
    /// Hands what the server sent to the game on the main thread, once a frame.
    /// </summary>
    class MessagePump : MonoBehaviour
    {
        void Update()
        {
            PhotonNetwork.Receive();
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnCreateRoomFailed(short returnCode, string message)
        {
        }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>
        /// Outside a room, or offline, nothing is sent.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (PhotonNetwork.InRoom)
                PhotonNetwork.Send(new JsonObject { ["type"] = "rpc", ["method"] = methodName, ["args"] = JsonSerializer.SerializeToNode(parameters) });
        }
    }

    public static class GameObjectExtensions
    {
        public static PhotonView GetPhotonView(this GameObject gameObject)
        {
            return gameObject.GetComponent<PhotonView>();
        }
    }
}

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public bool IsVisible;
        public bool IsOpen;
        public int MaxPlayers;
        public bool CleanupCacheOnLeave;
        public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    }

    public class Room
    {
        public int PlayerCount;
        public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
    }
}
