// Stand-in for the Photon cloud that the LoadBalancingClient stand-in (stubs/Photon) reaches, a game's server that is
// not rebuilt: one server that every copy of the game on this machine reaches. It holds the rooms (their lobby
// properties and the SQL lobby filter match, members and actor numbers) and relays the clients' events to the others in
// their room. A client that leaves, closes its connection or is silent for ten seconds leaves its room, and the others
// hear of it. It listens on the loopback address only, at the port of the setting UNREAL_ESTATE_SERVER (5055 if unset):
//     dotnet run --project stubs/PhotonServer
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace PhotonServer
{
    public class PhotonServer : IDisposable
    {
        // What a client sends: one byte naming the request, then its fields (BinaryWriter's forms)
        private const byte CreateRequest = 1, JoinRandomRequest = 2, RaiseRequest = 3, RoomStateRequest = 4, PingRequest = 5;
        // What the server sends back
        private const byte JoinedReply = 1, NoMatchReply = 2, PlayerJoinedReply = 3, PlayerLeftReply = 4, EventReply = 5;

        private class Room
        {
            public string Name, Lobby;
            public byte MaxPlayers;
            public bool IsOpen = true, IsVisible = true;
            public Dictionary<string, string> LobbyProperties = new Dictionary<string, string>();
            public List<Client> Members = new List<Client>();
            public int LastActor;
        }

        private class Client
        {
            public TcpClient Socket;
            public BinaryWriter Writer;
            public Room Room;
            public int Actor;
        }

        private readonly TcpListener listener;
        private readonly object gate = new object();
        private readonly List<Room> rooms = new List<Room>();
        private readonly List<Client> clients = new List<Client>();
        private int roomCount;

        /// <summary>The value to give UNREAL_ESTATE_SERVER for the game to reach this server.</summary>
        public string Address { get; }

        /// <param name="port">0 for any free port</param>
        public PhotonServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main()
        {
            string address = Environment.GetEnvironmentVariable("UNREAL_ESTATE_SERVER") ?? "localhost:5055";
            using (var server = new PhotonServer(int.Parse(address.Substring(address.LastIndexOf(':') + 1))))
            {
                Console.WriteLine("Unreal Estate's Photon stand-in server is listening at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var socket = listener.AcceptTcpClient();
                    socket.NoDelay = true;
                    socket.ReceiveTimeout = 10000;
                    var client = new Client { Socket = socket, Writer = new BinaryWriter(socket.GetStream()) };
                    lock (gate)
                        clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {   // the listener was stopped
            }
        }

        // Reads the client's requests until it closes its connection, loses it or stays silent too long
        private void Serve(Client client)
        {
            try
            {
                var reader = new BinaryReader(client.Socket.GetStream());
                while (true)
                {
                    switch (reader.ReadByte())
                    {
                        case CreateRequest:
                            var room = new Room { Name = reader.ReadString(), MaxPlayers = reader.ReadByte(), Lobby = reader.ReadString() };
                            for (int count = reader.ReadInt32(); count > 0; count--)
                                room.LobbyProperties[reader.ReadString()] = reader.ReadString();
                            lock (gate)
                            {
                                if (room.Name == "")
                                    room.Name = "Room" + (++roomCount);
                                rooms.Add(room);
                                Enter(client, room);
                            }
                            break;
                        case JoinRandomRequest:
                            byte maxPlayers = reader.ReadByte();
                            string lobby = reader.ReadString(), filter = reader.ReadString();
                            lock (gate)
                            {
                                var found = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.Lobby == lobby && r.Members.Count < r.MaxPlayers
                                    && (maxPlayers == 0 || r.MaxPlayers == maxPlayers) && Matches(r.LobbyProperties, filter));
                                if (found != null)
                                    Enter(client, found);
                                else
                                    Send(client, w => w.Write(NoMatchReply));
                            }
                            break;
                        case RaiseRequest:
                            byte code = reader.ReadByte();
                            bool toAll = reader.ReadBoolean();
                            string content = reader.ReadBoolean() ? reader.ReadString() : null;
                            lock (gate)
                                if (client.Room != null)
                                    foreach (var member in client.Room.Members.Where(m => toAll || m != client))
                                        Send(member, w =>
                                        {
                                            w.Write(EventReply);
                                            w.Write(code);
                                            w.Write(client.Actor);
                                            w.Write(content != null);
                                            if (content != null)
                                                w.Write(content);
                                        });
                            break;
                        case RoomStateRequest:
                            bool isOpen = reader.ReadBoolean(), isVisible = reader.ReadBoolean();
                            lock (gate)
                                if (client.Room != null)
                                {
                                    client.Room.IsOpen = isOpen;
                                    client.Room.IsVisible = isVisible;
                                }
                            break;
                        case PingRequest:
                            break;
                    }
                }
            }
            catch (Exception)
            {   // closed, lost, or silent too long
            }
            lock (gate)
            {
                Leave(client);
                clients.Remove(client);
            }
            client.Socket.Close();
        }

        private void Enter(Client client, Room room)
        {
            Leave(client);
            client.Room = room;
            client.Actor = ++room.LastActor;
            foreach (var member in room.Members)
                Send(member, w => { w.Write(PlayerJoinedReply); w.Write(client.Actor); });
            room.Members.Add(client);
            Send(client, w =>
            {
                w.Write(JoinedReply);
                w.Write(client.Actor);
                w.Write(room.Name);
                w.Write(room.Members.Count);
                foreach (var member in room.Members)
                    w.Write(member.Actor);
            });
        }

        private void Leave(Client client)
        {
            var room = client.Room;
            if (room == null)
                return;
            client.Room = null;
            room.Members.Remove(client);
            foreach (var member in room.Members)
                Send(member, w => { w.Write(PlayerLeftReply); w.Write(client.Actor); });
            if (room.Members.Count == 0)
                rooms.Remove(room);
        }

        // A member whose connection is gone is not written to; its own reading thread takes it out of its room
        private static void Send(Client client, Action<BinaryWriter> write)
        {
            try
            {
                write(client.Writer);
                client.Writer.Flush();
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        // The SQL lobby filter as the game writes it: conditions "Cn = value" joined by AND
        private static bool Matches(Dictionary<string, string> properties, string sqlFilter)
        {
            if (string.IsNullOrWhiteSpace(sqlFilter))
                return true;
            foreach (var condition in Regex.Split(sqlFilter, @"\bAND\b", RegexOptions.IgnoreCase))
            {
                var parts = condition.Split('=');
                if (parts.Length != 2)
                    return false;
                if (!properties.TryGetValue(parts[0].Trim(), out var value) || value != parts[1].Trim().Trim('"', '\''))
                    return false;
            }
            return true;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (gate)
                foreach (var client in clients)
                    client.Socket.Close();
        }
    }
}
