// Stand-in for the Photon LoadBalancing client library (ExitGames.Client.Photon), a game's server that is not
// rebuilt. Only the members PhotonHandler and IPhotonHandler use. The client reaches the stand-in server
// (stubs/PhotonServer) over a socket at the address the setting UNREAL_ESTATE_SERVER gives ("host:port",
// localhost:5055 if unset); state changes, operation responses and events reach a client on its Service().
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp }

    public enum StatusCode { TimeoutDisconnect = 1040 }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
        public object this[byte key] => Parameters.TryGetValue(key, out var value) ? value : null;
    }

    namespace Lite
    {
        public enum ReceiverGroup : byte { Others = 0, All = 1 }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        PeerCreated, ConnectingToNameServer, ConnectedToNameServer, ConnectingToMasterserver, ConnectedToMaster,
        JoinedLobby, Joining, Joined, ConnectedToGameServer, Leaving, Disconnecting, Disconnected
    }

    public enum LobbyType : byte { SqlLobby = 2 }

    public enum MatchmakingMode : byte { FillRoom = 0 }

    public static class EventCode
    {
        public const byte Leave = 254;
    }

    public static class ParameterCode
    {
        public const byte ActorNr = 254;
        public const byte Data = 245;
    }

    public static class OperationCode
    {
        public const byte CreateGame = 227;
        public const byte JoinRandomGame = 225;
    }

    public static class ErrorCode
    {
        public const short Ok = 0;
        public const short NoRandomMatchFound = 32760;
    }

    public class TypedLobby
    {
        /// <summary>
        /// The lobby type is dropped and only the name is kept, unlike Photon's TypedLobby, which
        /// also holds its type.
        /// </summary>
        public TypedLobby(string name, LobbyType type) { Name = name; }
        public string Name { get; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public class RaiseEventOptions
    {
        public Lite.ReceiverGroup Receivers;
    }

    public class Player
    {
        public Player(int id) { ID = id; }
        public int ID { get; }
    }

    // A client's view of the room it is in: its members as the server announced them, and whether it is open and visible
    public class Room
    {
        private readonly LoadBalancingClient client;
        private bool isOpen = true, isVisible = true;
        internal Room(LoadBalancingClient client) { this.client = client; }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int PlayerCount => Players.Count;
        public int MasterClientId => Players.Count == 0 ? 0 : Players.Keys.Min();
        public bool IsOpen { get => isOpen; set { isOpen = value; client.SendRoomState(this); } }
        public bool IsVisible { get => isVisible; set { isVisible = value; client.SendRoomState(this); } }
    }

    public class LoadBalancingClient
    {
        // What goes to the server: one byte naming the request, then its fields (BinaryWriter's forms)
        private const byte CreateRequest = 1, JoinRandomRequest = 2, RaiseRequest = 3, RoomStateRequest = 4, PingRequest = 5;
        // What comes back
        private const byte JoinedReply = 1, NoMatchReply = 2, PlayerJoinedReply = 3, PlayerLeftReply = 4, EventReply = 5;

        private readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        private TcpClient connection;
        private BinaryWriter writer;
        private DateTime lastSent;
        private byte operation;

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            State = ClientState.PeerCreated;
            LocalPlayer = new Player(-1);
        }

        /// <summary>
        /// AppId is never read or sent here, unlike Photon, where it identifies the application to
        /// the servers.
        /// </summary>
        public string AppId { get; set; }
        public string CloudRegion { get; private set; }
        public ClientState State { get; private set; }
        public Player LocalPlayer { get; private set; }
        public Room CurrentRoom { get; private set; }
        public Action<ClientState> OnStateChangeAction { get; set; }

        private void SetState(ClientState state)
        {
            State = state;
            OnStateChangeAction?.Invoke(state);
        }

        private void PostState(ClientState state) => inbox.Enqueue(() => SetState(state));

        // An operation changes the state at once, so that it is not sent twice; the client hears of it on Service()
        private void ChangeState(ClientState state)
        {
            State = state;
            PostState(state);
        }

        // What the server sent on a connection is handled on Service(), unless the client has left that connection since
        private void Post(TcpClient from, Action action) => inbox.Enqueue(() =>
        {
            if (connection == from)
                action();
        });

        /// <summary>
        /// The region is only stored and no name server is asked: the three connection states
        /// Photon passes through one by one all arrive together once the socket connects.
        /// </summary>
        public bool ConnectToRegionMaster(string region)
        {
            if (State != ClientState.PeerCreated && State != ClientState.Disconnected)
                return false;
            CloudRegion = region;
            ChangeState(ClientState.ConnectingToNameServer);
            var socket = connection = new TcpClient { NoDelay = true };
            new Thread(() => Receive(socket)) { IsBackground = true }.Start();
            return true;
        }

        // Connects to the server and reads what it sends until the connection ends
        private void Receive(TcpClient socket)
        {
            try
            {
                string address = Environment.GetEnvironmentVariable("UNREAL_ESTATE_SERVER") ?? "localhost:5055";
                int colon = address.LastIndexOf(':');
                socket.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
                Post(socket, () =>
                {
                    writer = new BinaryWriter(socket.GetStream());
                    SetState(ClientState.ConnectedToNameServer);
                    SetState(ClientState.ConnectingToMasterserver);
                    SetState(ClientState.ConnectedToMaster);
                });
                var reader = new BinaryReader(socket.GetStream());
                while (true)
                {
                    switch (reader.ReadByte())
                    {
                        case JoinedReply:
                            int actor = reader.ReadInt32();
                            string room = reader.ReadString();
                            int[] members = new int[reader.ReadInt32()];
                            for (int i = 0; i < members.Length; i++)
                                members[i] = reader.ReadInt32();
                            Post(socket, () => Joined(actor, room, members));
                            break;
                        case NoMatchReply:
                            Post(socket, () =>
                            {   // back on the master server, where the game may create a room instead
                                State = ClientState.ConnectedToMaster;
                                OnOperationResponse(new OperationResponse { OperationCode = OperationCode.JoinRandomGame, ReturnCode = ErrorCode.NoRandomMatchFound, DebugMessage = "No match found" });
                            });
                            break;
                        case PlayerJoinedReply:
                            int joined = reader.ReadInt32();
                            Post(socket, () => CurrentRoom.Players[joined] = new Player(joined));
                            break;
                        case PlayerLeftReply:
                            var leave = new EventData { Code = EventCode.Leave };
                            leave.Parameters[ParameterCode.ActorNr] = reader.ReadInt32();
                            Post(socket, () => OnEvent(leave));
                            break;
                        case EventReply:
                            var photonEvent = new EventData { Code = reader.ReadByte() };
                            photonEvent.Parameters[ParameterCode.ActorNr] = reader.ReadInt32();
                            photonEvent.Parameters[ParameterCode.Data] = reader.ReadBoolean() ? reader.ReadString() : null;
                            Post(socket, () => OnEvent(photonEvent));
                            break;
                    }
                }
            }
            catch (Exception)
            {   // the server could not be reached, or is gone
                Post(socket, () =>
                {
                    Close();
                    OnStatusChanged(StatusCode.TimeoutDisconnect);
                    SetState(ClientState.Disconnected);
                });
            }
        }

        private void Joined(int actor, string room, int[] members)
        {
            LocalPlayer = new Player(actor);
            CurrentRoom = new Room(this);
            foreach (int member in members)
                CurrentRoom.Players[member] = member == actor ? LocalPlayer : new Player(member);
            OnOperationResponse(new OperationResponse { OperationCode = operation, ReturnCode = ErrorCode.Ok, DebugMessage = "Joined " + room });
            SetState(ClientState.Joined);
        }

        // A request that cannot be written is lost with the connection, which the reading thread then reports
        private bool Send(Action<BinaryWriter> write)
        {
            if (writer == null)
                return false;
            try
            {
                write(writer);
                writer.Flush();
                lastSent = DateTime.Now;
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        internal void SendRoomState(Room room)
        {
            if (room == CurrentRoom)
                Send(w => { w.Write(RoomStateRequest); w.Write(room.IsOpen); w.Write(room.IsVisible); });
        }

        /// <summary>
        /// Asks nothing and reports no regions, unlike Photon, which requests the region list from
        /// the name server.
        /// </summary>
        public bool OpGetRegions() => true;

        // Hands what the server sent since the last call to the client's handlers; a client that stops calling it is
        // dropped by the server, as Photon drops a client that no longer answers
        public void Service()
        {
            if (lastSent.AddSeconds(1) < DateTime.Now)
                Send(w => w.Write(PingRequest));
            for (int count = inbox.Count; count > 0 && inbox.TryDequeue(out var action); count--)
                action();
        }

        /// <summary>
        /// expectedCustomRoomProperties and the matchmaking mode are ignored, though Photon matches
        /// on them; only the player count, lobby name and SQL filter reach the server.
        /// </summary>
        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode mode, TypedLobby lobby, string sqlLobbyFilter)
        {
            if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
                return false;
            ChangeState(ClientState.Joining);
            operation = OperationCode.JoinRandomGame;
            return Send(w => { w.Write(JoinRandomRequest); w.Write(expectedMaxPlayers); w.Write(lobby?.Name ?? ""); w.Write(sqlLobbyFilter ?? ""); });
        }

        /// <summary>
        /// Only the custom properties named for the lobby are sent, each as its Convert.ToString
        /// text, where Photon keeps all of them on the room with their types.
        /// </summary>
        public bool OpCreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
        {
            if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
                return false;
            ChangeState(ClientState.Joining);
            operation = OperationCode.CreateGame;
            var lobbyProperties = (options.CustomRoomPropertiesForLobby ?? new string[0])
                .Where(key => options.CustomRoomProperties != null && options.CustomRoomProperties.ContainsKey(key)).ToList();
            return Send(w =>
            {
                w.Write(CreateRequest);
                w.Write(roomName ?? "");
                w.Write(options.MaxPlayers);
                w.Write(lobby?.Name ?? "");
                w.Write(lobbyProperties.Count);
                foreach (var key in lobbyProperties)
                {
                    w.Write(key);
                    w.Write(Convert.ToString(options.CustomRoomProperties[key]));
                }
            });
        }

        /// <summary>
        /// sendReliable is ignored, as TCP delivers everything, and content travels as its ToString
        /// text, so receivers get a string or null where Photon delivers the serialized object.
        /// </summary>
        public bool OpRaiseEvent(byte eventCode, object content, bool sendReliable, RaiseEventOptions options)
        {
            if (CurrentRoom == null)
                return false;
            string text = content?.ToString();
            return Send(w =>
            {
                w.Write(RaiseRequest);
                w.Write(eventCode);
                w.Write(options?.Receivers == Lite.ReceiverGroup.All);
                w.Write(text != null);
                if (text != null)
                    w.Write(text);
            });
        }

        /// <summary>
        /// Sends nothing and leaves the state as it is, unlike Photon, which asks the server to
        /// leave the lobby.
        /// </summary>
        public bool OpLeaveLobby() => true;

        private void Close()
        {
            connection?.Close();
            connection = null;
            writer = null;
            CurrentRoom = null;
        }

        // Closing the connection leaves the room: the server tells the others
        public void Disconnect()
        {
            Close();
            State = ClientState.Disconnected;
            PostState(ClientState.Disconnecting);
            PostState(ClientState.Disconnected);
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse) { }

        public virtual void OnStatusChanged(StatusCode statusCode) { }

        public virtual void OnEvent(EventData photonEvent)
        {
            if (photonEvent.Code == EventCode.Leave && CurrentRoom != null)
                CurrentRoom.Players.Remove((int)photonEvent[ParameterCode.ActorNr]);
        }
    }
}
