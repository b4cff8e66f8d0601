/*
 * Runs one match of a card game as a screen. It holds the shared match state: the table's piles,
 * the players, the turn queue and the multiplayer bookkeeping. Each frame, Update handles an exit
 * request first. It then turns mouse clicks (desktop) or taps and vertical drags (Android/iOS)
 * into card clicks or card zooms, and updates every pile. In multiplayer it polls the photon
 * handler at a throttled rate. Last, it calls the single GameStateProcessor method that matches
 * GamesState, and many of those calls receive the head of PlayerTurnQueue. ResetGame,
 * RandomizeStartingPlayer and ReorderPlayers prepare the players and table for a new match or
 * round.
 */
using System;
using System.Collections.Generic;
using JallaNo.JaldeBex.GUI;
using JallaNo.Spoke;
using JallaNo.Spoke.FieldObjects;
using JallaNo.Spoke.MasterObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using UnrealEstate.Indexing;
using UnrealEstate.Networking;
using UnrealEstate.StateHandling;
using UnrealEstate_Android.Networking.Messages;

namespace UnrealEstate.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class MainGame : Screen
    {
        #region Field and Property


        /// <summary>
        /// Passed to card click and zoom handlers and used for the screen list and the build flags
        /// that choose which input path Update runs.
        /// </summary>
        private UnrealEstateGame Game         {get; set; }
        /// <summary>
        /// When set, the next Update removes the "MainGame" screen and returns before any input,
        /// pile or state work. It is also checked straight after the photon handler update.
        /// </summary>
        public  bool             Exit         { get; set; }

        public bool WarnSelectHand { get; set; }

        public bool WarnSelectCardFromHand { get; set; }

        public bool WarnPlayerOfBoot { get; set; }

        public int BootTimerSecondsLeft { get; set; }

        /// <summary>
        /// Gates only ProcessMessage: while false, the handler is still updated on schedule but
        /// incoming messages are not processed.
        /// </summary>
        public bool CanProcessPhoton { get; set; }

        public List<string> MultiplayerLobbyText { get; set; }

        public IPhotonHandler PhotonHandler { get; set; }

        public List<PlayerDeclaration> PlayerDeclarations { get; set; }

        /// <summary>
        /// In multiplayer this seeds the Random in RandomizeStartingPlayer, so the same seed and
        /// the same player list always give the same rotation count.
        /// </summary>
        public int GameSeed { get; set; }

        public List<Guid> PlayerOrder { get; set; }

        public string DebugText { get; set; }

        public bool Multiplayer { get; set; }
        public Dictionary<Guid, CardPlayed> CardPlayedMessages { get; set; }
        public Player LocalPlayer { get; set; }
        public Guid LastMessageIdSent { get; set; }
        public List<string> WaitingForAcksFrom { get; set; }

        public DateTime LastResend { get; set; }
        /// <summary>
        /// Minimum gap in milliseconds between photon polls. With 100 the handler runs at most
        /// about ten times a second, whatever the frame rate.
        /// </summary>
        private int PhotonCallDelay = 100;

        public int resendTimes { get; set; }
        public bool HasResent { get; set; }

        /// <summary>
        /// Starts as default(DateTime), which is DateTime.MinValue, so the first multiplayer frame
        /// polls at once.
        /// </summary>
        private DateTime lastPhotonUpdate { get; set; }

        public PlayerIndexer PlayerIndexer { get; set; }

        public GameStates GamesState { get; set; }
        public Table Table { get; set; }
        public List<Player> Players { get; set; }
        /// <summary>
        /// The head of this queue is the player whose turn it is. Clicks are allowed when the
        /// head's ID equals LocalPlayer.ID, and many states in Update pass Peek() to the processor,
        /// which throws on an empty queue.
        /// </summary>
        public Queue<Player> PlayerTurnQueue { get; set; }
        public Dictionary<string, string> MetaData { get; set; }
        /// <summary>
        /// Kept so a press counts only on the frame the button goes from released to pressed.
        /// </summary>
        private MouseState previousMouseState { get; set; }
        private KeyboardState previousKeyState { get; set; }
        private GamePadState previousPadState { get; set; }
        /// <summary>
        /// The card hit by the last click or tap. Its pile's selection is cleared when a different
        /// card or empty space is hit.
        /// </summary>
        private Card previousClickedCard      { get; set; }
        private KeyboardState KeyState { get; set; }
        private GamePadState PadState { get; set; }

        public bool AllCardsVisibleForDebug { get; set; }

        public int startingPlayerThisRound { get; set; }

        public Player CurrentPlayer { get; set; }

        public GameStateProcessor GameStateProcessor { get; set; }

        public GameType GameType { get; set; }

        public int RoundCount { get; set; }

        private GestureSample currentGesture { get; set; }

        public bool WarnPlayer { get; set; }

        public int PlayAgainCounter { get; set; }

        public int PlayAgainNeeded { get; set; }

        public int LeftGame { get; set; }

        public bool PauseInput { get; set; }

        /// <summary>
        /// The level of Ai on the board
        /// </summary>
        public AILevel AiLevel { get; set; }

        #endregion

        /// <summary>
        /// Creates only empty containers and wires the game, the state processor and the photon
        /// handler. GamesState, Multiplayer, GameType and LocalPlayer keep their defaults until set
        /// elsewhere. LocalPlayer must be set before any card hit, because the click path reads
        /// LocalPlayer.ID.
        /// </summary>
        public MainGame(string        name                  , UnrealEstateGame      game        , IPhotonHandler photonHandler) : base(name)
        {
            // initialize Fields and Properties
            Game             = game;
            Table            = new Table();
            Players          = new List<Player>();
            MetaData         = new Dictionary<string, string>();
            currentGesture   = new GestureSample();
            WarnPlayer       = false;
            PlayerIndexer    = new PlayerIndexer();
            CardPlayedMessages = new Dictionary<Guid, CardPlayed>();
            WaitingForAcksFrom = new List<string>();
            PlayerTurnQueue  = new Queue<Player>();
            PlayerDeclarations = new List<PlayerDeclaration>();
            AllCardsVisibleForDebug = false;


            Players             = new List<Player>();
            startingPlayerThisRound = 0;


            GameStateProcessor = new GameStateProcessor(game);
            MultiplayerLobbyText = new List<string>();

            PlayAgainCounter   = 0;
            PlayAgainNeeded    = 0;
            LeftGame           = 0;


            PhotonHandler      = photonHandler;
            // Starts true so messages are processed as soon as polling begins.
            CanProcessPhoton = true;
        }

        public override void NavigationSetup()
        {
          
        }

        /// <summary>
        /// Piles are keyed by name, and a player's hand is looked up by the player's name. A
        /// missing key throws instead of returning null, so callers get either a real pile or an
        /// exception.
        /// </summary>
        public Pile GetPlayersHand(string name)
        {
            if (Table.Piles.ContainsKey(name))
                return Table.Piles[name];
            throw new Exception("Can't find players hand");
        }

        /// <summary>
        /// Only switches the state; the next Update routes to ProcessEndGame, which does the actual
        /// end-of-game work.
        /// </summary>
        public void EndGame()
        {
            GamesState = GameStates.EndGame;
        }

        /// <summary>
        /// Rotates the list left by one, so [A,B,C] becomes [B,C,A]. An empty Players list throws
        /// when reading index 0.
        /// </summary>
        public void ReorderPlayers()
        {
            var firstPlayer = Players[0];
            Players.Remove(firstPlayer);
            Players.Add(firstPlayer);
        }

        /// <summary>
        /// Rotates Players left by a random count in the range from 0 up to but not including the
        /// player count for the GameType. For example, FourPlayer with a draw of 2 turns [A,B,C,D]
        /// into [C,D,A,B]. Any GameType without a case here keeps a count of 0 and leaves the order
        /// unchanged.
        /// </summary>
        public void RandomizeStartingPlayer()
        {
            Random rand ;

            if (Multiplayer)
            {
                // A seeded generator makes the draw repeatable from GameSeed; single player uses
                // an unseeded generator instead.
                rand = new Random(GameSeed);
            }
            else
            {
                rand = new Random();
            }

            int numberOfReordering =0;
            switch (GameType)
            {
                case GameType.TwoPlayer:
                    numberOfReordering = rand.Next(0,2);
                    break;
                case GameType.ThreePlayer:
                    numberOfReordering = rand.Next(0,3);
                    break;
                case GameType.FourPlayer:
                    numberOfReordering = rand.Next(0, 4);
                    break;
            }
            var reorderedPlayers = new List<Player>();

            // Moves the first numberOfReordering players into a temporary list in order, then
            // appends them, so the relative order of both groups is kept.
            for (int i = 0; i < numberOfReordering; i++)
            {
                reorderedPlayers.Add(Players[0]);
                Players.RemoveAt(0);
            }
            Players.AddRange(reorderedPlayers);
        }

        #region Update
        /// <summary>
        /// Runs once per frame. Order matters: input is applied before the piles update and before
        /// the state machine runs, so a click made this frame is seen by the processor in the same
        /// frame.
        /// </summary>
        public override void Update(GameTime       gameTime, ScreenUpdate.InputStates inputs, List<GestureSample> currentGestures, bool doGestures)
        {
            #region Exit Back
            // Returning here means nothing else touches the table once the screen has been
            // removed.
            if (Exit)
            {
                Game.Screens.RemoveScreen("MainGame");
                return;
            }
            #endregion

            // Shared by both input paths and set when any clickable card is hit. It is not reset
            // between gestures, so one hit in a frame stops later misses in that frame from
            // clearing the selection.
            bool hasFoundCard = false;
            #region Windows Update
            if (Game.WindowsBuild && !InputBlocked)
            {
                var mouseState = Mouse.GetState();
                var leftClickHandled = false;

                // PauseInput blocks only left clicks. A right-click zoom is still checked, because
                // leftClickHandled stays false.
                if (!PauseInput)
                {
                    if (mouseState.LeftButton == ButtonState.Pressed)
                    {
                        // Acts only on the frame the button first goes down; holding the button
                        // does nothing more.
                        if (previousMouseState.LeftButton != ButtonState.Pressed)
                        {
                            var piles = Table.Piles;
                            foreach (var p in piles.Values)
                            {
                                // The Deck, SpecialDeck and Token piles are never tested for
                                // clicks or zooms on any input path.
                                if (p.Name == "Deck")
                                    continue;
                                if (p.Name == "SpecialDeck")
                                    continue;
                                if (p.Name == "Token")
                                    continue;
                                List<Card> cards = p.getAllCardsAsList();

                                if (cards.Count == 0)
                                    continue;
                                // Walks each pile's cards from last to first, so where cards
                                // overlap the later card in the list is hit first.
                                for (var i = cards.Count - 1; i >= 0; i--)
                                {
                                    var card = cards[i];
                                    // Both the pile and the card must be clickable. A
                                    // non-clickable card under the pointer is skipped, and a card
                                    // beneath it can still be hit.
                                    if (card.ParentPile.Clickable == false) continue;
                                    if (!card.Clickable) continue;
                                    var rect = card.BoundingBox;
                                    if (rect.Contains(new Point(mouseState.X,mouseState.Y)) == true)
                                    {
                                        hasFoundCard = true;
                                        // Cards are compared by Name, so hitting another card with
                                        // the same name does not clear the earlier selection.
                                        if (previousClickedCard != null &&
                                            previousClickedCard.Name != card.Name)
                                        {
                                            previousClickedCard.ParentPile.ClearCardsSelected();
                                        }
                                        previousClickedCard = card;
                                        try
                                        {
                                            // OnClick fires only in the two discarding states, for
                                            // a card named TrollBridge, or when the local player
                                            // heads the turn queue. Otherwise the hit is still
                                            // recorded and stops the search in this pile.
                                            if (GamesState == GameStates.Discarding || 
                                                GamesState == GameStates.Discarding_OrcOutpost  ||
                                                card.Name == "TrollBridge" ||
                                                (PlayerTurnQueue.Count != 0 && PlayerTurnQueue.Peek().ID == LocalPlayer.ID))
                                            {
                                                card.OnClick(Game, LocalPlayer.ID, card);
                                            }
                                            // This break ends the search in the current pile only;
                                            // the remaining piles are still tested at the same
                                            // point.
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            // Rethrows with the current state name added, and the
                                            // inner exception's text appended, to show which phase
                                            // a card handler failed in.
                                            throw new Exception("Main Game - Game state: " + GamesState + "  -  " + ex);
                                        }
                                    }
                                }
                            }
                            // A fresh click that hit no clickable card clears the old selection.
                            if (!hasFoundCard && previousClickedCard != null)
                            {
                                previousClickedCard.ParentPile.ClearCardsSelected();
                                previousClickedCard = null;
                            }
                            // Set after any fresh left press is processed, even one that hit
                            // nothing, so a right press in the same frame is ignored.
                            leftClickHandled = true;
                        }
                    }
                }

                // A right click zooms any front-facing card under the pointer. Pile and card
                // clickability are not checked here.
                if (!leftClickHandled && mouseState.RightButton == ButtonState.Pressed)
                {
                    if (previousMouseState.RightButton != ButtonState.Pressed)
                    {
                        var piles = Table.Piles;
                        foreach (var p in piles.Values)
                        {
                            if (p.Name == "Deck")
                                continue;
                            if (p.Name == "SpecialDeck")
                                continue;
                            if (p.Name == "Token")
                                continue;
                            List<Card> cards = p.getAllCardsAsList();
                            if (cards.Count == 0)
                                continue;
                            for (var i = cards.Count - 1; i >= 0; i--)
                            {
                                var card = cards[i];
                                if (!card.FrontFacing) continue;
                                var rect = card.BoundingBox;
                                if (rect.Contains(new Point(mouseState.X, mouseState.Y)))
                                {
                                    card.ZoomToLarge(Game,card);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Stored only on this path. While input is blocked, the previous mouse state is
                // not refreshed.
                previousMouseState = mouseState;
            }
            #endregion
            #region Android Update
            // Touch builds get the same behaviour through gestures: a tap acts like a left click
            // and a vertical drag acts like a right click.
            if ((Game.AndroidBuild || Game.IosBuild))
            {
                if (!InputBlocked)
                {
                    foreach (var gesture in currentGestures)
                    {
                        switch (gesture.GestureType)
                        {
                            case GestureType.Tap:
                                // Like the desktop left click, taps are ignored while PauseInput
                                // is set, but drags are not.
                                if (!PauseInput)
                                {
                                    var piles = Table.Piles;
                                    foreach (var p in piles.Values)
                                    {
                                        if (p.Name == "Deck")
                                            continue;
                                        if (p.Name == "SpecialDeck")
                                            continue;
                                        if (p.Name == "Token")
                                            continue;
                                        List<Card> cards = p.getAllCardsAsList();
                                        if (cards.Count == 0)
                                            continue;
                                        for (var i = cards.Count - 1; i >= 0; i--)
                                        {
                                            var card = cards[i];
                                            if (card.ParentPile.Clickable == false) continue;
                                            if (!card.Clickable) continue;
                                            var rect = card.BoundingBox;
                                            if (rect.Contains(gesture.Position.ToPoint()))
                                            {
                                                 hasFoundCard = true;
                                                if (previousClickedCard != null &&
                                                    previousClickedCard.Name != card.Name)
                                                {
                                                    previousClickedCard.ParentPile.ClearCardsSelected();
                                                }
                                                previousClickedCard = card;
                                                try
                                                {


                                                    // Uses the same permission rule as the desktop
                                                    // click, so touch and mouse unlock the same cards in
                                                    // the same states.
                                                    if (GamesState == GameStates.Discarding ||
                                                        GamesState == GameStates.Discarding_OrcOutpost  ||
                                                        card.Name == "TrollBridge" ||
                                                        (PlayerTurnQueue.Count != 0 && PlayerTurnQueue.Peek().ID == LocalPlayer.ID))
                                                    {
                                                        card.OnClick(Game, LocalPlayer.ID, card);
                                                    }
                                                    break;
                                                }
                                                catch (Exception ex)
                                                {

                                                    throw new Exception("Main Game - Game state: " + GamesState + "  -  "  + ex);
                                                }
                                            }
                                        }
                                    }

                                    // A tap that hit no clickable card clears the old selection,
                                    // unless an earlier gesture this frame found one.
                                    if (!hasFoundCard && previousClickedCard != null)
                                    {
                                        previousClickedCard.ParentPile.ClearCardsSelected();
                                        previousClickedCard = null;
                                    }
                                }
                                break;
                            // Runs once for each drag sample in the list, zooming the front-facing
                            // card under that sample's position.
                            case GestureType.VerticalDrag:
                                {
                                    var piles = Table.Piles;
                                    foreach (var p in piles.Values)
                                    {
                                        if (p.Name == "Deck")
                                            continue;
                                        if (p.Name == "SpecialDeck")
                                            continue;
                                        if (p.Name == "Token")
                                            continue;
                                        List<Card> cards = p.getAllCardsAsList();
                                        if (cards.Count == 0)
                                            continue;
                                        for (var i = cards.Count - 1; i >= 0; i--)
                                        {
                                            var card = cards[i];
                                            if (!card.FrontFacing) continue;
                                            var rect = card.BoundingBox;
                                            if (rect.Contains(gesture.Position.ToPoint()))
                                            {
                                                card.ZoomToLarge(Game,card);
                                                break; 
                                            }
                                        }
                                    }
                                }
                                break;

                        }
                    }
                }
            }
            #endregion
            
            // Piles update every frame whatever the input, pause or game state.
            foreach (var pile in Table.Piles.Values)
            {
                pile.Update(gameTime);
            }



            if (Multiplayer)
            {
                // Throttled by PhotonCallDelay: with 100 ms and 60 frames per second, roughly
                // every sixth frame polls.
                if (lastPhotonUpdate.AddMilliseconds(PhotonCallDelay) < DateTime.Now)
                {
                    lastPhotonUpdate = DateTime.Now;
                    PhotonHandler.Update();
                    if (Exit) // the connection was lost: the main menu has taken over from this game
                        return;
                    if (CanProcessPhoton)
                    {
                        PhotonHandler.ProcessMessage();
                    }
                }
            }

            // Exactly one processor method runs per frame, chosen by GamesState. The processor
            // moves the match forward by changing that state for later frames.
            switch (GamesState)
            {
                case GameStates.PhotonConnection:
                    GameStateProcessor.ProcessPhotonConnection();
                    break;
                case GameStates.WaitingForPhotonconnection:
                    GameStateProcessor.ProcessWaitingForPhotonconnection();
                    break;
                case GameStates.JoinRoom:
                    GameStateProcessor.ProcessJoinRoom();
                    break;
                case GameStates.JoiningRoom:
                    GameStateProcessor.ProcessJoiningRoom();
                    break;
                case GameStates.CreateRoom:
                    GameStateProcessor.ProcessCreateRoom();
                    break;
                case GameStates.WaitForOtherPlayers:
                    GameStateProcessor.ProcessWaitForOtherPlayers();
                    break;
                case GameStates.WaitForPlayerDeclarations:
                    GameStateProcessor.ProcessWaitForPlayerDeclarations();
                    break;
                case GameStates.WaitingForInitializeMessage:
                    GameStateProcessor.ProcessWaitingForInitializeMessage();
                    break;
                case GameStates.InitializeMultiplayerGame:
                    GameStateProcessor.processInitializeMultiplayerGame();
                    break;
                case GameStates.InitializeSingleplayerGame:
                    GameStateProcessor.processInitializeSingleplayerGame();
                    break;
                case GameStates.StartGame:
                    GameStateProcessor.ProcessStartGame();
                    break;
                case GameStates.StartRound:
                    GameStateProcessor.ProcessStartRound();
                    break;
                case GameStates.PlayerTurn:
                    try
                    {
                        // Screens is passed so the processor can push screens during the turn.
                        // Peek throws on an empty queue, and the failure is rethrown with the
                        // state name.
                        GameStateProcessor.ProcessPlayerTurn(PlayerTurnQueue.Peek(), gameTime, Screens );
                    }
                    catch (Exception ex)
                    {
                       
                        throw new Exception("Main Game - Game state: PlayerTurn  -  "  + ex);
                    }
                break;
                case GameStates.ResolveTurn:
                    try
                    {

                        GameStateProcessor.ProcessResolveTurn(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: ResolveTurn  -  "  + ex);
                    }
                    break;
                case GameStates.HandleSpecialCards:
                    try
                    {
                        GameStateProcessor.ProcessSpecialCards(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: HandleSpecialCards  -  "  + ex); 
                    }
                    break;
                case GameStates.ResolveRound:
                    GameStateProcessor.ProcessResolveRound();
                    break;
                case GameStates.LastCardPlays:
                    GameStateProcessor.processLastCardPlays();
                    break;
                case GameStates.EndGame:
                    // The end-of-game step also gets the game reference and the screen list, so it
                    // can act on both.
                    GameStateProcessor.ProcessEndGame(Game.GameRef,gameTime, Screens);
                    break;
                case GameStates.ThievesGuild:
                    try
                    {
                        GameStateProcessor.processThievesGuild(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("7/1/2017 Main Game - Game state: ThievesGuild  -  " + ex); 
                    }
                    break;
                case GameStates.ThievesGuild_OrcOutpost:
                    try
                    {
                        GameStateProcessor.processThievesGuild_OrcOutpost(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: ThievesGuild_OrcOutpost  -  "  + ex); 
                    }
                    break;
                case GameStates.OrcOutpost:
                    try
                    {
                        GameStateProcessor.processOrcOutpost(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: OrcOutpost  -  "  + ex); 
                    }
                    break;
                case GameStates.OgreTent:
                    try
                    {
                        GameStateProcessor.processOgreTent(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: OgreTent  -  " + ex); 
                    }
                    break;
                case GameStates.GnomishSteamworks:
                    try
                    {
                        GameStateProcessor.processGnomishSteamworks(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: GnomishSteamworks  -  "  + ex); 
                    }
                    break;
                case GameStates.GnomishSteamworks_OrcOutpost:
                    try
                    {
                        GameStateProcessor.processGnomishSteamworks_OrcOutpost(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: GnomishSteamworks_OrcOutpost  -  "  + ex); 
                    }
                    break;
                case GameStates.FairyHouse:
                    try
                    {
                        GameStateProcessor.processFairyHouse(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: FairyHouse  -  "  + ex);
                    }
                    break;
                case GameStates.FairyHouse_OrcOutpost:
                    try
                    {
                        GameStateProcessor.processFairyHouse_OrcOutpost(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: FairyHouse_OrcOutpost  -  "  + ex);
                    }
                    break;
                case GameStates.Airship:
                    try
                    {
                        GameStateProcessor.processAirship(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: Airship  -  "  + ex); 
                    }
                    break;
                case GameStates.Airship_OrcOutpost:
                    try
                    {
                        GameStateProcessor.processAirship_OrcOutpost(PlayerTurnQueue.Peek());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Main Game - Game state: Airship  -  " + ex); 
                    }
                    break;
                case GameStates.TrollBridge:
                    GameStateProcessor.processTrollBridge();
                    break;
                case GameStates.TrollBridge_EndGame:
                    GameStateProcessor.processTrollBridge_EndGame();
                    break;
                case GameStates.GoblinBank:
                    GameStateProcessor.processGoblinBank();
                    break;
                case GameStates.WaitingForAcks:
                    GameStateProcessor.processWaitingForAcks();
                    break;
                case GameStates.Discarding:
                    // Both discarding states wait on the local player rather than the queue head.
                    // This matches the click rule, which allows card clicks in these states
                    // whoever's turn it is.
                    GameStateProcessor.WaitingOnDiscard(LocalPlayer);
                    break;
                case GameStates.Discarding_OrcOutpost:
                    GameStateProcessor.WaitingOnDiscard(LocalPlayer);
                    break;
                case GameStates.EndTurn:
                    GameStateProcessor.ProcessEndTurn();
                    break;
                case GameStates.Scoring:
                    GameStateProcessor.processScoring();
                    break;
                case GameStates.WaitForRematchInit :
                    GameStateProcessor.ProcessWaitForRematchInit();
                    break;
                case GameStates.WaitForRematchInitMessage :
                    GameStateProcessor.ProcessWaitForRematchInitMessage();
                    break;
                case GameStates.InitializeRematch:
                    GameStateProcessor.ProcessInitRematch();
                    break;
                default:
                    // Any GamesState without a case here throws on the next frame, so a new state
                    // value needs its own case above.
                    throw new Exception("game state is not running any logic, game is probably dead here.");
            }
        }
        #endregion

        /// <summary>
        /// Clears the match so another can be set up. Scores are zeroed in both modes, before any
        /// list is cleared.
        /// </summary>
        public void ResetGame()
        {
            foreach (Player p in Players)
            {
                p.Score = 0;
            }

            // Single player drops the players, their index and all piles, so setup rebuilds them
            // from scratch. Multiplayer keeps the players and clears only the piles that are not
            // player piles.
            if (!Multiplayer)
            {
               
                PlayerIndexer.ClearAll();
                Players.Clear();
                Table.Piles.Clear();
            }
            else
            {
                Table.ClearNonPlayerPiles();
            }

            // Resets these two flags on the processor so its next game starts from a non-final
            // round and re-initializes.
            GameStateProcessor.FinalRound = false;
            GameStateProcessor.CanInitializeGame = false;
        }

        /// <summary>
        /// Pushes an AiTakeOver screen for the named player on top of this one. This screen keeps
        /// its own state and is not removed.
        /// </summary>
        public void AddAiTakeOverScreen(string playerName)
        {           
            Screens.AddScreen(new AiTakeOver("AiTakeOver", Game, playerName), false);
        }
    }
}
