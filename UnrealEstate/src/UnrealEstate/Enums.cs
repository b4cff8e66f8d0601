using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;

namespace UnrealEstate
{
    public enum AIState { 
        Start,
        Waiting,
        Playing
    }

    /// <summary>
    /// Members carry no explicit values, so their numbers follow declaration order. Inserting or
    /// reordering members renumbers all later ones wherever a state is stored or sent as a number.
    /// </summary>
    public enum GameStates
    {
        StartGame,
        StartRound,
        PlayerTurn,
        ResolveTurn,
        ResolveRound,
        Ingame,
        /// <summary>
        /// In EndGame the renderer skips the scoreboard and scores but still draws the name labels,
        /// cards and popups.
        /// </summary>
        EndGame,
        MatchMake,
        CreateMultiplayerGame,
        HandleSpecialCards,
        ThievesGuild,
        OrcOutpost,
        OgreTent,
        GnomishSteamworks,
        FairyHouse,
        Airship,
        CreateRoom,
        NetworkWait,
        PhotonConnection,
        JoinRoom,
        JoiningRoom,
        WaitForOtherPlayers, //This state is used for Local Multiplayer. 
        WaitForPlayerDeclarations, //Only for host. Wait for players to declare their suits to play
        InitializeMultiplayerGame, //Only for the Player 0, used to send the starting deck to the other players
        WaitingForInitializeMessage, //All players beside the master wait until they get the InitialBoard object from the master
        InitializeSingleplayerGame, //Setup a new singleplayer game
        WaitingForAcks, //Wait until all players have sent back the acknowledge for the InitialBoard
        TrollBridge,        
        Discarding,
        EndTurn,
        WaitingForPhotonconnection, //Wait until Photon is connected to the Photon Cloud.
        GoblinBank,
        Scoring,
        LastCardPlays,        

        //Special Cards
        Airship_OrcOutpost,
        FairyHouse_OrcOutpost,
        GnomishSteamworks_OrcOutpost,
        ThievesGuild_OrcOutpost,
        Discarding_OrcOutpost,

        WaitForRematchInit,
        WaitForRematchInitMessage,
        InitializeRematch,
        TrollBridge_EndGame,
    }

    /// <summary>
    /// The renderer gives TwoPlayer its own name layout. ThreePlayer and FourPlayer share the other
    /// layout, with the fourth label shown only above three players.
    /// </summary>
    public enum GameType
    {
        TwoPlayer,
        ThreePlayer,
        FourPlayer
    }

    // <summary>
    /// Substates of the GameStates.
    /// </summary>
    public enum SubStates {
        /// <summary>
        /// Used to define the card animation to be played when a card is played in the Step State
        /// </summary>
        SetCardAnimation,
        /// <summary>
        /// Wait for an animation to be finished
        /// </summary>
        WaitForAnimaition,
        /// <summary>
        /// After an animation is complete, move to the next player's turn
        /// </summary>
        CompleteStep,
        /// <summary>
        /// Wait for special card animation to complete
        /// </summary>
        WaitForSpecialCardAnimation,
        /// <summary>
        /// Wait for screen/scnrap card to complete playing
        /// </summary>
        WaitForScrapCardPlayed,
        /// <summary>
        /// Used to check current state after an animation or idle to determine what to do next
        /// </summary>
        CheckForSpecial,
        FlipCardsInPropBoard,
        /// <summary>
        /// Wait for player input to make a selection 
        /// </summary>
        WaitForPlayerToPullFromProp,
        MoveCardFromPropToHand,
        WaitAtSpecialCardSlot,
        SelectHand,
        SelectCardInHand,
        WaitForOtherPlayers,
        BuildPlayerList,
        MoveCardFromPropToScore,
        WaitForPlayerInput
    }
}
