/*
 * Declares the multiplayer networking contract: an app id, connecting, creating or joining rooms
 * with a player cap, sending events to other players, and asking about room membership, player
 * count and master status. Update and ProcessMessage are members for the owner to call.
 * OnStateChangeAction holds a callback that takes the same ClientState type as OnStateChanged.
 */
using System;

namespace UnrealEstate.Networking
{
    public interface IPhotonHandler
    {
        String appId 
        { 
            get; 
            set; 
        }

        Action<ExitGames.Client.Photon.LoadBalancing.ClientState> OnStateChangeAction
        {
            get;
            set;
        }

        int LocalPlayerId();

        bool CallConnect();

        void Update();

        bool MyCreateRoom(String roomName, byte maxPlayers);

        bool CreateAndJoinRoom(String roomName, byte maxPlayers);

        bool JoinRandomRoom(byte maxPlayers);

        bool CreateRoom(String roomName, byte maxPlayers);

        void OnStateChanged(ExitGames.Client.Photon.LoadBalancing.ClientState clientState);

        bool InRoom();

        int TotalPlayersInRoom();

        void RaiseEventToOthers(byte eventCode, object eventContent, bool reliable);

        bool IsMaster();

        void LeaveRoom();

        void ProcessMessage();

        void CloseRoom();
    }
}
