/*
 * Connects the game to Photon's load balancing servers, matches players into rooms through an SQL
 * lobby, and turns network events into changes on the MainGame screen. The game loop has to call
 * Update regularly, because Service does the sending and receiving, and the callbacks below run
 * inside that call. OnEvent applies Troll Bridge plays and player leaves at once and queues every
 * other event in MessageQueue. ProcessMessage later drains that queue: it applies bookkeeping
 * messages directly, and applies card plays or no plays one per call, only once ReadyFor says this
 * table has reached their turn. Card plays and Troll Bridges share CardPlayedMessages, keyed by
 * message id, so a resend is acked again but not applied twice.
 */
using JallaNo.JaldeBex.GUI;
using JallaNo.Spoke.FieldObjects;
using JallaNo.Spoke.MasterObjects;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using UnrealEstate.Networking;
using UnrealEstate.Screens;
using UnrealEstate_Android.Networking.Messages;

namespace UnrealEstate.Networking
{
    /// <summary>
    /// Overrides the base client's callbacks; its only link to the screens is the game field.
    /// </summary>
    public class PhotonHandler : LoadBalancingClient, IPhotonHandler
    {
        /// <summary>
        /// Every callback casts game.GameScreen to MainGame, so the handler expects MainGame to be
        /// the current game screen.
        /// </summary>
        private UnrealEstateGame game;
        public string appId { get; set; }
        /// <summary>
        /// Key under which both OnEvent and ProcessMessage read an event's payload from its
        /// parameters.
        /// </summary>
        public byte EventDataKey = ParameterCode.Data;
        /// <summary>
        /// Holds EventData objects queued by OnEvent; ProcessMessage replaces it with a new queue
        /// of the events still waiting.
        /// </summary>
        public System.Collections.Queue MessageQueue { get; set; }

        public PhotonHandler(UnrealEstateGame game) : base(ConnectionProtocol.Udp)
        {
            this.game = game;
            appId = "YOUR_PHOTON_APP_ID";
            MessageQueue = new System.Collections.Queue();
            // Hooks OnStateChanged so that client state transitions update the lobby text and the
            // game state.
            OnStateChangeAction += OnStateChanged;
        }
        public int LocalPlayerId()
        {
            return this.LocalPlayer.ID;
        }
        public bool CallConnect()
        {
            this.AppId = appId;
            // The region is fixed to "us"; the result only says whether the connect operation
            // could be sent.
            return ConnectToRegionMaster("us");
        }
        public void Update()
        {
            // Dispatches incoming messages and sends queued outgoing ones; OnEvent,
            // OnStatusChanged and OnStateChanged are all called from here.
            this.Service();
        }

        public bool MyCreateRoom(string roomName, byte maxPlayers)
        {
            return false;
        }


        public bool CreateAndJoinRoom(string roomName, byte maxPlayers)
        {
            return CreateRoom(roomName, maxPlayers); // creating a room joins it
        }
        
        public bool JoinRandomRoom(byte maxPlayers)
        {
            // Lobby name and type must match those in CreateRoom, or the SQL filter cannot see the
            // rooms' C0 and C1 properties.
            TypedLobby unrealLobby = new TypedLobby("UnrealLobby", LobbyType.SqlLobby);


            // For maxPlayers 4 the filter reads C0 = "UNREAL_ESTATE" AND C1 = 4, so only this
            // game's rooms of the same size match.
            string roomFilter =
                @"C0 = ""UNREAL_ESTATE"" " +
                @"AND C1 = " + maxPlayers.ToString();
            return OpJoinRandomRoom(null, maxPlayers, MatchmakingMode.FillRoom, unrealLobby,roomFilter);
        }

        public bool CreateRoom(string roomName, byte maxPlayers)
        {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = maxPlayers;
            // C1 stores the same maxPlayers value that JoinRandomRoom later filters on.
            roomOptions.CustomRoomProperties = new System.Collections.Hashtable { { "C0", "UNREAL_ESTATE" }, { "C1", maxPlayers } };
            // Only properties listed here are sent to the lobby, so without this line the SQL
            // filter in JoinRandomRoom would find no rooms.
            roomOptions.CustomRoomPropertiesForLobby = new string[] { "C0", "C1" };
            TypedLobby unrealLobby = new TypedLobby("UnrealLobby", LobbyType.SqlLobby);
            ((MainGame)game.GameScreen).GamesState = GameStates.JoiningRoom;
            return OpCreateRoom(roomName, roomOptions, unrealLobby);
        }

        public override void OnOperationResponse(OperationResponse operationResponse)
        {
            ((MainGame)game.GameScreen).DebugText = operationResponse.DebugMessage;
            // The base call is still needed, because the load balancing client drives its own
            // state changes from these responses.
            base.OnOperationResponse(operationResponse);
        }

        public override void OnStatusChanged(StatusCode statusCode)
        {

            switch (statusCode)
            {
                // On a timeout the main game is told to exit, the lobby screen is dropped, and
                // Disconnect and MainMenu screens are added; every other status code goes only to
                // the base.
                case StatusCode.TimeoutDisconnect:
                    (game.Screens.GetScreen("MainGame") as MainGame).Exit = true;
                    game.Screens.RemoveScreen("Lobby");
                    game.Screens.AddScreen(new Disconnect("Disconnect", game), true);
                    game.Screens.AddScreen(new MainMenu("MainMenu", game), true);

                    break;
            }
            base.OnStatusChanged(statusCode);
        }


        public void OnStateChanged(ClientState clientState)
        {
            switch (clientState)
            {
                //17
                case ClientState.ConnectedToNameServer:
                    // An empty CloudRegion means no region has been chosen yet, so the region list
                    // is requested from the name server.
                    if (string.IsNullOrEmpty(this.CloudRegion))
                    {
                        this.OpGetRegions();
                    }
                    ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Connected to Name server");
                    break;

                //6
                case ClientState.ConnectedToGameServer:
                    ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Connected to Game server");
                    break;

                //15
                case ClientState.ConnectedToMaster:
                    // Reaching master with no current room moves the game to JoinRoom; when a room
                    // is still set, the game state is left as it is.
                    if (CurrentRoom == null)
                        ((MainGame)game.GameScreen).GamesState = GameStates.JoinRoom;
                    ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Connected to Master");
                    break;
                //3
                case ClientState.JoinedLobby:
                    ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Joined Lobby...");
                    break;

                //7
                case ClientState.Joining:
                    ((MainGame)game.GameScreen).GamesState = GameStates.JoiningRoom;
                    // Joining can be reached more than once, and the Contains check keeps the
                    // lobby text from repeating the line.
                    if(!((MainGame)game.GameScreen).MultiplayerLobbyText.Contains("Joining Lobby..."))
                        ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Joining Lobby...");
                    break;

                //8
                case ClientState.Joined:
                    ((MainGame)game.GameScreen).GameStateProcessor.timer = System.DateTime.Now;
                    ((MainGame)game.GameScreen).GamesState = GameStates.WaitForOtherPlayers;
                    ((MainGame)game.GameScreen).MultiplayerLobbyText.Add("Joined Room");
                    break;

                //4
                case ClientState.Leaving:
                //9
                case ClientState.Disconnecting:
                //10
                case ClientState.Disconnected:
                //14
                case ClientState.PeerCreated:
                //18
                case ClientState.ConnectingToNameServer:

                    // These states need no handling; any state not listed sets the debug text
                    // instead.
                    break;
                default:
                    ((MainGame)game.GameScreen).DebugText = "Misc State";
                    break;

            }
        }

        public bool InRoom()
        {
            return CurrentRoom != null;
        }

        public int TotalPlayersInRoom()
        {
            return CurrentRoom.PlayerCount;
        }

        public void RaiseEventToOthers(byte eventCode, object eventContent, bool reliable)
        {
            // Others excludes the sender, so the sender never receives its own event and has to
            // apply its own actions locally.
            OpRaiseEvent(eventCode, eventContent, reliable, new RaiseEventOptions { Receivers = ExitGames.Client.Photon.Lite.ReceiverGroup.Others });
        }

        public bool IsMaster()
        {
            // False whenever there is no room; otherwise this compares the room's master client id
            // with the local actor id.
            return CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ID;
        }

        public void LeaveRoom()
        {
            try
            {
                // Closing and hiding the room keeps JoinRandomRoom matchmaking from putting new
                // players into a game that has emptied.
                if (CurrentRoom != null && CurrentRoom.PlayerCount == 1) //We are the last client. lock it up!
                {
                    CurrentRoom.IsOpen = false;
                    CurrentRoom.IsVisible = false;
                }

                // The lobby is left before disconnecting; any exception thrown by these steps is
                // caught and ignored.
                OpLeaveLobby();
                this.Disconnect();
            }
            catch(Exception)
            {}
        }

        public override void OnEvent(EventData photonEvent)
        {
            byte eventCode = photonEvent.Code;
            

            switch (eventCode)
            {
                // Troll Bridge is applied as soon as it arrives instead of being queued, setting
                // the witness as InterruptingPlayer in the middle of the current turn.
                case (byte)MessageTypes.CardPlayedTrollBridge:
                    List<string> content;
                    object eventData;
                    if (photonEvent.Parameters == null ||
                        !photonEvent.Parameters.TryGetValue(this.EventDataKey, out eventData) ||
                        eventData == null)
                        return;
                    // The payload is comma separated: card message id, witness player id, then a
                    // third field that is passed to CardPlayed.
                    content = eventData.ToString().Split(',').ToList();

                    Guid cardGuid;
                    Guid witnessGuid;
                    // For example, "g1,g2,x" gives three parts; fewer than three parts or an id
                    // that is not a Guid drops the event with no ack.
                    if (content.Count < 3 ||
                        !Guid.TryParse(content[0], out cardGuid) ||
                        !Guid.TryParse(content[1], out witnessGuid))
                        return;

                    if (((MainGame)game.GameScreen).CardPlayedMessages.ContainsKey(cardGuid))
                    {   // a resend of a Troll Bridge already applied: only acked again
                        RaiseEventToOthers((byte)MessageTypes.Ack, new Ack(((MainGame)game.GameScreen).LocalPlayer.ID.ToString(), cardGuid).ToMessage(), true);
                        return;
                    }

                    // Recording the id before applying it sends later resends of the same id down
                    // the ack-only path above.
                    CardPlayed card = new CardPlayed(witnessGuid,content[2], cardGuid);
                    ((MainGame)game.GameScreen).CardPlayedMessages.Add(cardGuid, card);

                    JallaNo.Spoke.MasterObjects.Player whoWitnessedIt = ((MainGame)game.GameScreen).PlayerIndexer.GetPlayerById(witnessGuid);
                    ((MainGame)game.GameScreen).GameStateProcessor.InterruptingPlayer = whoWitnessedIt;
                    
                    // During LastCardPlays the end-game variant is chosen, otherwise plain
                    // TrollBridge; in both cases the processor restarts at SetCardAnimation.
                    if(((MainGame)game.GameScreen).GamesState == GameStates.LastCardPlays)
                        ((MainGame)game.GameScreen).GamesState = GameStates.TrollBridge_EndGame;
                    else
                        ((MainGame)game.GameScreen).GamesState = GameStates.TrollBridge;
                    ((MainGame)game.GameScreen).GameStateProcessor.subState = SubStates.SetCardAnimation;
                    ((MainGame)game.GameScreen).DebugText = "Player - " + content[1] + "Resolved their turn";
                    // The ack is reliable and carries the local player id and the card message id;
                    // receivers remove that id from WaitingForAcksFrom in ProcessMessage.
                    RaiseEventToOthers((byte)MessageTypes.Ack, new Ack(((MainGame)game.GameScreen).LocalPlayer.ID.ToString(), cardGuid).ToMessage(), true);
                    break;


                // A leaving actor's game player is handed to the AI: the takeover screen is shown,
                // the name gets an "(AI)" prefix and the type becomes AI.
                case EventCode.Leave:
                    if (CurrentRoom == null) { return; }
                    int actorNr = (int)photonEvent[ParameterCode.ActorNr];
                    ExitGames.Client.Photon.LoadBalancing.Player photon_target = this.CurrentRoom.Players[actorNr];

                    foreach(JallaNo.Spoke.MasterObjects.Player player in ((MainGame)game.GameScreen).Players)
                    {
                        // PhotonId is what links a game player to the network actor who left.
                        if(player.PhotonId == photon_target.ID)
                        {
                            ((MainGame)game.GameScreen).AddAiTakeOverScreen(player.Name);
                            player.Name = "(AI)" + player.Name;
                            player.Type = PlayerType.AI;
                        }
                    }
                    break;
                default:
                    // All other events wait in MessageQueue until ProcessMessage runs.
                    MessageQueue.Enqueue(photonEvent);
                    break;
            }
            // Events that returned early above never reach the base handler.
            base.OnEvent(photonEvent);
        }

        /// <summary>
        /// Applies the game messages that OnEvent queued. Card plays and no plays are applied in the order they came,
        /// one a call, once this table has reached the turn they belong to; they wait in the queue until then.
        /// </summary>
        public void ProcessMessage()
        {
            MainGame main = (MainGame)game.GameScreen;
            // The whole queue is drained on each call and then replaced by waiting, so deferred
            // events keep their arrival order.
            System.Collections.Queue waiting = new System.Collections.Queue();
            bool played = false;
            while (MessageQueue.Count > 0)
            {
                EventData photonEvent = (EventData)MessageQueue.Dequeue();
                object eventData;
                // An event without a payload is discarded, not kept for later.
                if (photonEvent.Parameters == null || !photonEvent.Parameters.TryGetValue(this.EventDataKey, out eventData) || eventData == null)
                    continue;
                string message = eventData.ToString();

                switch ((MessageTypes)photonEvent.Code)
                {
                    case MessageTypes.PlayerDeclaration:
                        PlayerDeclaration declaration = new PlayerDeclaration(message);
                        // Declarations are unique by PlayerId; the first one received wins.
                        if (!main.PlayerDeclarations.Any(pd => pd.PlayerId == declaration.PlayerId))
                            main.PlayerDeclarations.Add(declaration);
                        break;
                    case MessageTypes.InitGame:
                        // The payload is the seed followed by player ids in turn order, so
                        // "42,g1,g2" gives seed 42 and order [g1, g2]; a value that does not parse
                        // throws.
                        string[] seedAndOrder = message.Split(',');
                        main.GameSeed = int.Parse(seedAndOrder[0]);
                        main.PlayerOrder = seedAndOrder.Skip(1).Select(Guid.Parse).ToList();
                        main.GameStateProcessor.CanInitializeGame = true;
                        break;
                    case MessageTypes.Ack:
                        // PlayerName holds the id string the sender put in the ack, which is what
                        // WaitingForAcksFrom is keyed by.
                        main.WaitingForAcksFrom.Remove(new Ack(message).PlayerName);
                        break;
                    case MessageTypes.PlayAgain:
                        PlayAgain playAgain = new PlayAgain(message);
                        // Add returns false for an id already seen, so a resent PlayAgain is
                        // counted only once.
                        if (!PlayAgainMessages.Add(playAgain.MessageId))
                            break;
                        if (playAgain.Rematch)
                            main.PlayAgainCounter++;
                        else
                            main.LeftGame++;
                        break;
                    default:
                        // After one play has been applied, or once any event is deferred, every
                        // later play is deferred too, so plays stay in arrival order and at most
                        // one applies per call.
                        if (played || waiting.Count > 0 || !ReadyFor(main, photonEvent, message))
                        {
                            waiting.Enqueue(photonEvent);
                            break;
                        }
                        played = true;
                        // A no play scores zero points and ends the turn.
                        if (photonEvent.Code == (byte)MessageTypes.NoPlay)
                        {
                            main.GameStateProcessor.LastPointsScored = 0;
                            main.GamesState = GameStates.EndTurn;
                            break;
                        }
                        CardPlayed cardPlayed = new CardPlayed(message);
                        // The ack goes out before the duplicate check, so a resend is answered as
                        // well.
                        RaiseEventToOthers((byte)MessageTypes.Ack, new Ack(main.LocalPlayer.ID.ToString(), cardPlayed.MessageId).ToMessage(), true);
                        if (main.CardPlayedMessages.ContainsKey(cardPlayed.MessageId))
                        {
                            // Resetting played lets a following event still be applied in this
                            // same call.
                            played = false; // a resend of a play already applied: only acked again
                            break;
                        }
                        main.CardPlayedMessages.Add(cardPlayed.MessageId, cardPlayed);
                        PlayRemoteCard(main, cardPlayed);
                        break;
                }
            }
            MessageQueue = waiting;
        }

        // A card play belongs to its player's turn, a discard to a Fairy House any player played; a no play to a remote turn
        private bool ReadyFor(MainGame main, EventData photonEvent, string message)
        {
            GameStates state = main.GamesState;
            // Nothing is ready while the turn queue is empty or the game is in one of these
            // transitional states.
            if (main.PlayerTurnQueue.Count == 0 || state == GameStates.StartGame || state == GameStates.StartRound || state == GameStates.ResolveRound
                || state == GameStates.EndTurn || state == GameStates.Scoring || state == GameStates.WaitingForAcks)
                return false;
            // A no play is accepted only while a remote player is at the front of the turn queue.
            if (photonEvent.Code == (byte)MessageTypes.NoPlay)
                return main.PlayerTurnQueue.Peek().Type == PlayerType.Remote;
            CardPlayed cardPlayed = new CardPlayed(message);
            // An id already seen passes, so its resend can reach the ack-only path in
            // ProcessMessage; otherwise the play must come from the current player or arrive
            // during a Fairy House or discard state.
            return main.CardPlayedMessages.ContainsKey(cardPlayed.MessageId)
                || main.PlayerTurnQueue.Peek().ID == cardPlayed.PlayerId
                || state == GameStates.FairyHouse || state == GameStates.FairyHouse_OrcOutpost
                || state == GameStates.Discarding || state == GameStates.Discarding_OrcOutpost;
        }

        /// <summary>
        /// Ids of PlayAgain messages already counted by ProcessMessage.
        /// </summary>
        private readonly HashSet<Guid> PlayAgainMessages = new HashSet<Guid>();

        // Plays the card on this table as the remote player did, through the same click handling.
        private void PlayRemoteCard(MainGame main, CardPlayed played)
        {
            JallaNo.Spoke.MasterObjects.Player player = main.PlayerIndexer.GetPlayerById(played.PlayerId);
            // The card is found by id across every pile on the table; First throws if no pile
            // holds it.
            Card card = main.Table.Piles.Values.SelectMany(pile => pile.getAllCardsAsList()).First(c => c.CardId == played.CardId);
            GameStates state = main.GamesState;

            // In these states, only a card still in the player's hand counts as a discard; any
            // other card falls through to the click path below.
            if ((state == GameStates.FairyHouse || state == GameStates.FairyHouse_OrcOutpost
                || state == GameStates.Discarding || state == GameStates.Discarding_OrcOutpost)
                && player.handReference.ContainsCardId(card.CardId))
            {   // the card the remote player discarded to a Fairy House
                player.handReference.RemoveCards(card, false);
                return;
            }
            // In this sub-state the card's pile gets two clicks in a row, the first choosing the
            // hand and the second the card.
            if ((state == GameStates.ThievesGuild || state == GameStates.ThievesGuild_OrcOutpost)
                && main.GameStateProcessor.subState == SubStates.SelectHand)
            {   // the hand the remote player chose before the card
                card.ParentPile.OnClick(game, player.ID, card);
            }
            // This is checked before the click, because after the click the card may no longer be
            // in that hand.
            bool fromLocalHand = main.LocalPlayer.handReference.ContainsCardId(card.CardId);
            card.Selected = true;
            card.ParentPile.OnClick(game, player.ID, card);
            if (fromLocalHand) // a steal turns the hand it took from face down, but this player's own hand stays face up here
                main.LocalPlayer.handReference.FrontFacing = true;
        }

        public void CloseRoom()
        {
            // Same closing as LeaveRoom's last-player case, but the client stays in the room.
            CurrentRoom.IsOpen = false;
            CurrentRoom.IsVisible = false;
        }

        /// <summary>
        /// Exposes the base client's action to IPhotonHandler users; the setter replaces the whole
        /// delegate, including the OnStateChanged hooked in the constructor.
        /// </summary>
        Action<ClientState> IPhotonHandler.OnStateChangeAction 
        {
            get
            {                
                return this.OnStateChangeAction;
            }
            set
            {
                this.OnStateChangeAction = value;
            }
        }
    }
}
