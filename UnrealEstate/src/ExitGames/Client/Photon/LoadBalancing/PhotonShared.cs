using System.Net;  // DnsEndPoint
#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_ANDROID || UNITY_IPHONE || UNITY_PS3 || UNITY_WP8 || UNITY_WEBPLAYER
#else
using System.Net.NetworkInformation;
using System.Net.Http;
#endif
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public static class EncryptionDataParameters
    {
        /// <summary>Key for encryption mode which client and server agreed upon.</summary>
        public const byte Mode = 0;

        /// <summary>Key for encryption key from Diffie-Hellman key exchange. First Secret.</summary>
        public const byte Secret1 = 1;

        /// <summary>Key for encryption key from Diffie-Hellman key exchange. Second Secret.</summary>
        public const byte Secret2 = 2;
    }
}
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ServerConnection : int
    {
        /// <summary>We are connected to the Master Server on any master instance. This connection allows us to handle matchmaking.</summary>
        MasterServer,
        /// <summary>We are connected to a Game Server which handles the rooms and gameplay. After creating/joining a room.</summary>
        GameServer,
        /// <summary>We have a connection to the Name Server, where we get the game server addresses from.</summary>
        NameServer,
    }
}
namespace ExitGames.Client.Photon.LoadBalancing
{
    // <summary>
    /// Join request's mode.
    /// </summary>
    public enum JoinType
    {
        CreateRoom,         ///< The JoinRequest will create a room, including the options
        JoinRoom,           ///< The JoinRequest will join a room
        JoinRandomRoom,     ///< The JoinRequest will join a random room
        JoinOrCreateRoom    ///< The JoinRequest will join a room or create one if the room doesn't exist
    }
}


namespace ExitGames.Client.Photon.LoadBalancing
{
    // <summary>
    /// Mode for datagram encryption.
    /// </summary>
    public enum EncryptionMode { 
        //! Payload encryption, serialization will force encryption transport protocol.
        PayloadEncryption,
        //! Datagram encryption with GCM mode supposed to work with UDP. 
        DatagramEncryption = 10
    };

}
