// Stand-in for the Photon LoadBalancing client library (ExitGames.Client.Photon), a game's server that is not
// rebuilt. Only the members PhotonHandler and IPhotonHandler use. Every client in this process shares one
// in-process "cloud" of rooms; state changes, operation responses and events reach a client on its Service().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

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

    // A client's view of the room it is in. Open/visible and the room's members are shared; Players is the
    // client's own list, which loses a member when that client handles the member's Leave event.
    public class Room
    {
        internal readonly Cloud.RoomData Data;
        internal Room(Cloud.RoomData data) { Data = data; }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int PlayerCount => Players.Count;
        public int MasterClientId => Data.Members.Count == 0 ? 0 : Data.Members.Min(m => m.LocalPlayer.ID);
        public bool IsOpen { get => Data.IsOpen; set => Data.IsOpen = value; }
        public bool IsVisible { get => Data.IsVisible; set => Data.IsVisible = value; }
    }

    // The in-process server: its rooms, shared by every client of this process.
    internal static class Cloud
    {
        internal class RoomData
        {
            public string Name;
            public byte MaxPlayers;
            public bool IsOpen = true, IsVisible = true;
            public string Lobby;
            public Hashtable LobbyProperties = new Hashtable();
            public List<LoadBalancingClient> Members = new List<LoadBalancingClient>();
            public int LastActor;
        }

        internal static readonly List<RoomData> Rooms = new List<RoomData>();
        private static int roomCount;

        internal static RoomData Create(string name, RoomOptions options, TypedLobby lobby)
        {
            var room = new RoomData { Name = name ?? "Room" + (++roomCount), MaxPlayers = options.MaxPlayers, Lobby = lobby?.Name };
            foreach (var key in options.CustomRoomPropertiesForLobby ?? new string[0])
                if (options.CustomRoomProperties != null && options.CustomRoomProperties.ContainsKey(key))
                    room.LobbyProperties[key] = options.CustomRoomProperties[key];
            Rooms.Add(room);
            return room;
        }

        internal static RoomData FindRandom(byte maxPlayers, TypedLobby lobby, string sqlFilter)
        {
            return Rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.Lobby == lobby?.Name
                && r.Members.Count < r.MaxPlayers && (maxPlayers == 0 || r.MaxPlayers == maxPlayers)
                && Matches(r.LobbyProperties, sqlFilter));
        }

        // The SQL lobby filter as PhotonHandler writes it: conditions "Cn = value" joined by AND
        internal static bool Matches(Hashtable properties, string sqlFilter)
        {
            if (string.IsNullOrWhiteSpace(sqlFilter))
                return true;
            foreach (var condition in Regex.Split(sqlFilter, @"\bAND\b", RegexOptions.IgnoreCase))
            {
                var parts = condition.Split('=');
                if (parts.Length != 2)
                    return false;
                var key = parts[0].Trim();
                var value = parts[1].Trim().Trim('"', '\'');
                if (!properties.ContainsKey(key) || Convert.ToString(properties[key]) != value)
                    return false;
            }
            return true;
        }
    }

    public class LoadBalancingClient
    {
        private readonly Queue<Action> inbox = new Queue<Action>();

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            State = ClientState.PeerCreated;
            LocalPlayer = new Player(-1);
        }

        public string AppId { get; set; }
        public string CloudRegion { get; private set; }
        public ClientState State { get; private set; }
        public Player LocalPlayer { get; private set; }
        public Room CurrentRoom { get; private set; }
        public Action<ClientState> OnStateChangeAction { get; set; }

        private void Post(Action action) => inbox.Enqueue(action);

        private void PostState(ClientState state) => Post(() =>
        {
            State = state;
            OnStateChangeAction?.Invoke(state);
        });

        // An operation changes the state at once, so that it is not sent twice; the client hears of it on Service()
        private void ChangeState(ClientState state)
        {
            State = state;
            PostState(state);
        }

        public bool ConnectToRegionMaster(string region)
        {
            if (State != ClientState.PeerCreated && State != ClientState.Disconnected)
                return false;
            CloudRegion = region;
            PostState(ClientState.ConnectingToNameServer);
            PostState(ClientState.ConnectedToNameServer);
            PostState(ClientState.ConnectingToMasterserver);
            PostState(ClientState.ConnectedToMaster);
            return true;
        }

        public bool OpGetRegions() => true;

        // Hands what the server sent since the last call to the client's handlers
        public void Service()
        {
            int count = inbox.Count;
            for (int i = 0; i < count && inbox.Count > 0; i++)
                inbox.Dequeue()();
        }

        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode mode, TypedLobby lobby, string sqlLobbyFilter)
        {
            if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
                return false;
            ChangeState(ClientState.Joining);
            var room = Cloud.FindRandom(expectedMaxPlayers, lobby, sqlLobbyFilter);
            if (room == null)
            {   // back on the master server, where the game may create a room instead
                Post(() =>
                {
                    State = ClientState.ConnectedToMaster;
                    OnOperationResponse(new OperationResponse { OperationCode = OperationCode.JoinRandomGame, ReturnCode = ErrorCode.NoRandomMatchFound, DebugMessage = "No match found" });
                });
                return true;
            }
            Enter(room, OperationCode.JoinRandomGame);
            return true;
        }

        public bool OpCreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
        {
            if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
                return false;
            ChangeState(ClientState.Joining);
            Enter(Cloud.Create(roomName, options, lobby), OperationCode.CreateGame);
            return true;
        }

        private void Enter(Cloud.RoomData data, byte operation)
        {
            LocalPlayer = new Player(++data.LastActor);
            var room = new Room(data);
            foreach (var member in data.Members)
            {
                room.Players[member.LocalPlayer.ID] = member.LocalPlayer;
                member.CurrentRoom.Players[LocalPlayer.ID] = LocalPlayer;
            }
            room.Players[LocalPlayer.ID] = LocalPlayer;
            data.Members.Add(this);
            CurrentRoom = room;
            Post(() => OnOperationResponse(new OperationResponse { OperationCode = operation, ReturnCode = ErrorCode.Ok, DebugMessage = "Joined " + data.Name }));
            PostState(ClientState.Joined);
        }

        public bool OpRaiseEvent(byte eventCode, object content, bool sendReliable, RaiseEventOptions options)
        {
            if (CurrentRoom == null)
                return false;
            var receivers = CurrentRoom.Data.Members.Where(m => options?.Receivers == Lite.ReceiverGroup.All || m != this);
            foreach (var member in receivers.ToList())
                member.Deliver(eventCode, content, LocalPlayer.ID);
            return true;
        }

        private void Deliver(byte code, object content, int sender)
        {
            var photonEvent = new EventData { Code = code };
            photonEvent.Parameters[ParameterCode.Data] = content;
            photonEvent.Parameters[ParameterCode.ActorNr] = sender;
            Post(() => OnEvent(photonEvent));
        }

        public bool OpLeaveLobby() => true;

        public void Disconnect()
        {
            if (CurrentRoom != null)
            {
                var data = CurrentRoom.Data;
                data.Members.Remove(this);
                foreach (var member in data.Members)
                    member.Deliver(EventCode.Leave, null, LocalPlayer.ID);
                if (data.Members.Count == 0)
                    Cloud.Rooms.Remove(data);
                CurrentRoom = null;
            }
            inbox.Clear();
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
