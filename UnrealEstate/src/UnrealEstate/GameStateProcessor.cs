/*
 * Runs the card game's flow as a set of per-state handlers, each a small state machine over the
 * shared subState field. A typical step starts card animations, waits until every card in
 * CardsToWaitFor reports AnimationState.None, then sets MainGame.GamesState to the next top-level
 * state in a CompleteStep. A game moves from seating (single-player AI or a multiplayer room with
 * declarations and a shared seed) through StartGame, then StartRound, PlayerTurn, ResolveTurn,
 * Scoring or a special-card handler, EndTurn and ResolveRound, and ends with LastCardPlays and
 * EndGame. Because subState, aiState, timer and CardsToWaitFor are shared, any handler that hands
 * off must leave subState where the next one starts.
 */
using System;
using System.Collections.Generic;
using UnrealEstate.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using UnrealEstate.StateHandling;
using UnrealEstate.Cards;
using JallaNo.Spoke.FieldObjects;
using JallaNo.Spoke.Shuffle;
using JallaNo.Spoke.MasterObjects;
using JaldeBex.MathUtils;
using JallaNo.JaldeBex.GUI;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;


namespace UnrealEstate
{
    /// <summary>
    /// Holds all turn-flow state between frames; each public Process method does one small step per
    /// call and relies on being called again, as its comparisons of a stored timer against
    /// DateTime.Now show.
    /// </summary>
    public class GameStateProcessor
    {
        public UnrealEstateGame Game { get; set; }
        /// <summary>
        /// Sub-step of whichever top-level state is active; every handler switches on it, so a
        /// handler leaving its state must set it to the case the next handler begins at, which is
        /// SetCardAnimation for most and WaitForSpecialCardAnimation for the special-card workers.
        /// </summary>
        public SubStates subState { get; set; }
        /// <summary>
        /// Paces AI moves: Start records timer, Waiting holds for 1000 ms, Playing makes one move
        /// and returns to Start, so consecutive AI actions come about one second apart.
        /// </summary>
        public AIState aiState { get; set; }
        /// <summary>
        /// Cards whose animations gate the current wait step; the step ends once none of them has a
        /// CardAnimationState other than None, so an empty list lets the wait pass on its first
        /// check.
        /// </summary>
        public List<Card> CardsToWaitFor { get; set; }

        /// <summary>
        /// Shared start time for many waits: the 5 s NoPlay notice, the 3 s WitchHut pause, the 1 s
        /// AI pacing, discard and ThievesGuild warnings, the 30 s lobby limit and the 2 s last
        /// plays. It only means something relative to the step that last set it.
        /// </summary>
        public DateTime timer { get; set; }

        /// <summary>
        /// Set by ProcessResolveRound when the deck first runs empty; the round after that leads to
        /// LastCardPlays instead of another StartRound.
        /// </summary>
        public bool FinalRound { get; set; }
        /// <summary>
        /// True from CheckForSpecial starting the WitchHut flight until WaitForAnimaition sees it
        /// land; it picks which of the three branches WaitForAnimaition takes in ProcessStartRound.
        /// </summary>
        private bool specialRan { get; set; }

        /// <summary>
        /// Milliseconds a played GoblinBank or TrollBridge stays in the special-card slot before
        /// its handler moves on.
        /// </summary>
        private int specialCardDelay = 2000;

        /// <summary>
        /// Scratch list for extra WitchHut cards found on the prop board in one round;
        /// CheckForSpecial drains it to empty.
        /// </summary>
        private List<Card> duplicatesToRemove = new List<Card>();
        /// <summary>
        /// The last WitchHut dealt onto the prop board this round, or null; cleared once the board
        /// has been flipped and shuffled.
        /// </summary>
        private Card witchHut { get; set; }
        /// <summary>
        /// Set during the 3000 ms pause after the WitchHut sound, so WaitForAnimaition keeps
        /// waiting instead of going back to CheckForSpecial.
        /// </summary>
        private bool waitingOnWitch { get; set; }

        /// <summary>
        /// Seat offsets, fixed once in the constructor from the game's multipliers: heightOffSet
        /// lifts the local seat off the bottom edge, heightOffSet2 places the top seat, and
        /// widthOffset2 insets the right seat.
        /// </summary>
        private float widthOffset { get; set; }
        private float widthOffset2 { get; set; }
        private float heightOffSet { get; set; }
        private float heightOffSet2 { get; set; }


        /// <summary>
        /// Time of the last face-down flip in FlipCardsInPropBoard; flips are spaced 500 ms apart.
        /// </summary>
        private DateTime LastFlipped { get; set; }
        private int CardFlipped { get; set; }
        /// <summary>
        /// Set once OrcOutpost has had its second pull, telling the next finished pull animation to
        /// end the effect rather than wait for another pull.
        /// </summary>
        private bool SpecialComplete{ get; set; }
        /// <summary>
        /// Prop-board cards pulled during the current OrcOutpost; the effect ends after the second
        /// pull, and processOrcOutpost's CompleteStep resets it to zero. The chained special
        /// handlers read it to decide where OrcOutpost resumes.
        /// </summary>
        public int PropPulls { get; set; }

        /// <summary>
        /// Points from the most recent scoring action; zero means there is nothing to show or to
        /// steal, and several steps zero it when a turn ends.
        /// </summary>
        public int LastPointsScored { get; set; }
        public string LastScoredCardName { get; set; }
        /// <summary>
        /// ID of the player who scored LastPointsScored; TrollBridge takes points from this player,
        /// and no player can use TrollBridge against their own score.
        /// </summary>
        public Guid LastPlayerScored { get; set; }

        /// <summary>
        /// Player who plays TrollBridge against the last score; an AI sets it in ProcessPlayerTurn,
        /// and when it is null the TrollBridge worker uses the local player.
        /// </summary>
        public Player InterruptingPlayer { get; set; }
        /// <summary>
        /// Blocks a second TrollBridge from starting while one is being resolved; the TrollBridge
        /// CompleteStep clears it.
        /// </summary>
        public bool TrollBridgeInPlay { get; set; }
        /// <summary>
        /// For FairyHouse, each other player's hand size taken before discarding; a player counts
        /// as having discarded once their hand is smaller than this.
        /// </summary>
        private Dictionary<Guid, int> PlayerToCardCount { get; set; }
        /// <summary>
        /// The half of the last score taken by TrollBridge, rounded down; also passed to the
        /// TrollBridgeScreen for display.
        /// </summary>
        private int ScoreStolen { get; set; }

        /// <summary>
        /// DateTime.MinValue means the idle-boot clock is stopped; ProcessResolveTurn and
        /// ProcessEndTurn reset it so it restarts at the next turn.
        /// </summary>
        public DateTime BootTimer = DateTime.MinValue;
        /// <summary>
        /// Milliseconds the local player may stay idle on a multiplayer turn before being dropped:
        /// 30 s, with a warning during the last 10 s.
        /// </summary>
        public int BootDelay = 30000;

        /// <summary>
        /// Last room head-count written to the lobby text, so a new line is added only when the
        /// count changes.
        /// </summary>
        private int PlayersInRoom { get; set; }


        /// <summary>
        /// When the last room join or create started; ProcessJoiningRoom falls back to creating a
        /// room JoinWaitDelay ms (3 s) after it.
        /// </summary>
        private DateTime JoinStartTime;
        private int JoinWaitDelay = 3000;
        /// <summary>
        /// Minimum gap in milliseconds between re-sends of an unacknowledged message in
        /// processWaitingForAcks.
        /// </summary>
        private int ResendDelay = 1000;

        /// <summary>
        /// Opponent whose hand ThievesGuild takes a card from; the multiplayer auto-pick in
        /// SelectHand sets it and SelectCardInHand reads it.
        /// </summary>
        public Player SelectedPlayerToTakeFrom { get; set; }
        /// <summary>
        /// Lets the game leave the multiplayer waiting states; the master sets it itself in
        /// ProcessWaitForRematchInit.
        /// </summary>
        public bool CanInitializeGame { get; set; }

        /// <summary>
        /// Twenty display names for computer opponents; processInitializeSingleplayerGame picks up
        /// to three distinct ones by index 0 to 19.
        /// </summary>
        public List<string> AIPlayers { get; set; }

        /// <summary>
        /// Seat offsets are computed here once from the current multipliers, and the state machines
        /// start at SetCardAnimation and AIState.Start so the first handler to run begins at its
        /// first step.
        /// </summary>
        public GameStateProcessor(UnrealEstateGame game)
        {
            PlayerToCardCount = new Dictionary<Guid, int>();
            this.Game = game;
            this.subState = SubStates.SetCardAnimation;
            this.aiState = AIState.Start;
            this.FinalRound = false;
            this.specialRan = false;

            widthOffset = 102.5f * Game.WidthMultiplier;
            widthOffset2 = 35f * Game.WidthMultiplier;
            heightOffSet = 110f * Game.HeightMultiplier;
            heightOffSet2 = -125f * Game.HeightMultiplier;

            this.LastFlipped = DateTime.Now;
            this.CardFlipped = 0;
            this.SpecialComplete = false;
            this.PropPulls = 0;


            AIPlayers = new List<string>();
            AIPlayers.Add("(AI) Bob");
            AIPlayers.Add("(AI) Jane");
            AIPlayers.Add("(AI) Sarah");
            AIPlayers.Add("(AI) Angel");
            AIPlayers.Add("(AI) Katie");
            AIPlayers.Add("(AI) Sean");
            AIPlayers.Add("(AI) Larry");
            AIPlayers.Add("(AI) Phil");
            AIPlayers.Add("(AI) Adam");
            AIPlayers.Add("(AI) Paul");
            AIPlayers.Add("(AI) Jake");
            AIPlayers.Add("(AI) Liz");
            AIPlayers.Add("(AI) Jones");
            AIPlayers.Add("(AI) Tom");
            AIPlayers.Add("(AI) Jerry");
            AIPlayers.Add("(AI) Jamie");
            AIPlayers.Add("(AI) Bill");
            AIPlayers.Add("(AI) Sam");
            AIPlayers.Add("(AI) Jill");
            AIPlayers.Add("(AI) Kara");
        }

        /// <summary>
        /// Forwards the frame's gestures to the screen handler; doGestures is passed through
        /// unchanged.
        /// </summary>
        public void ProcessScreens(GameTime gameTime, ScreenCollection screens, List<GestureSample> currentGestures, bool doGestures)
        {
            this.Game.ScreenHandler.Update(gameTime, screens, currentGestures, doGestures);
        }

        /// <summary>
        /// End-of-game sequence: sweep the table's cards to the centre, show the EndGame screen and
        /// reset the game, then wait until enough players agree to play again before starting a
        /// rematch or a new single-player game.
        /// </summary>
        public void ProcessEndGame(Game game, GameTime gameTime, ScreenCollection screens)
        {
            switch (this.subState)
            {
                case SubStates.SetCardAnimation:
                    #region
                    CardsToWaitFor = new List<Card>();
                    // Deck, SpecialDeck and Token are left alone; cards in the other piles, such
                    // as the prop board, scrap pile, hands and special slot, are sent to the
                    // screen centre face up.
                    foreach (Pile pile in ((MainGame)Game.GameScreen).Table.Piles.Values)
                    {
                        if (pile.Name != "Deck" && pile.Name != "SpecialDeck" && pile.Name != "Token" 
                            && pile.getAllCardsAsList().Count > 0)
                        {
                            List<Card> cardList = pile.getAllCardsAsList();
                            if (cardList.Count != 0)
                            {
                                foreach (Card card in cardList)
                                {
                                    Vector2 destination = new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2);
                                    // A base velocity of length 550 is rotated by the angle
                                    // VectorMath.AngleBetweenTwoVectors gives for the card and its
                                    // target, so the card moves at a constant speed; the same
                                    // pattern is used for every card flight in this class.
                                    Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card.Position, destination));
                                    Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                    card.Velocity = Velocity;
                                    card.Destination = destination;
                                    card.Table = ((MainGame)this.Game.GameScreen).Table;
                                    card.FrontFacing = true;
                                    card.Rotation = 0;

                                    card.CardAnimationState = Card.AnimationState.ToCenter;
                                    CardsToWaitFor.Add(card);
                                }
                            }
                        }
                    }
                    // With nothing on the table there is nothing to wait for, so the step skips
                    // straight to CompleteStep.
                    if (CardsToWaitFor.Count > 0)
                    {
                        subState = SubStates.WaitForAnimaition;
                    }
                    else
                    {
                        subState = SubStates.CompleteStep;
                    }
                    #endregion
                    break;

                // Polled each frame; a single card still animating keeps the step here.
                case SubStates.WaitForAnimaition:
                    bool cardsMoving = false;
                    foreach (Card card in CardsToWaitFor)
                    {
                        if (card.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }
                    if (!cardsMoving)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;

                case SubStates.CompleteStep:
                    // Walks the screen list by index and removes each screen whose name is neither
                    // Options nor MainGame.
                    for (int i = 0; i < Game.Screens.GetScreenList().Count; i++)
                    {
                        if (Game.Screens.GetScreenList()[i].Name != "Options"
                            && Game.Screens.GetScreenList()[i].Name != "MainGame")
                        {
                            Game.Screens.RemoveScreen(Game.Screens.GetScreenList()[i].Name);
                        }
                    }
                    this.CardsToWaitFor.Clear();

                    ((MainGame)Game.GameScreen).PlayAgainCounter = 0;
                    ((MainGame)Game.GameScreen).PlayAgainNeeded = 0;

                    // AI players count as having already agreed: PlayAgainCounter starts at their
                    // number and PlayAgainNeeded at the total. For example, one local player and
                    // three AI give 3 of 4, so only the local press is missing.
                    int numberOfAIPlayers = 0;
                    bool show = true;

                    foreach (Player player in ((MainGame)Game.GameScreen).Players)
                    {
                        if(player.Type == PlayerType.AI)
                        {
                            numberOfAIPlayers++;
                            ((MainGame)Game.GameScreen).PlayAgainCounter++;
                        }

                        ((MainGame)Game.GameScreen).PlayAgainNeeded++;
                    }
                    // In multiplayer with AI players in the list, the EndGame screen is created
                    // with show set to false.
                    if(((MainGame)Game.GameScreen).Multiplayer)
                    {
                        if(numberOfAIPlayers > 0)
                        {
                            show = false;
                        }
                    }
                    Game.Screens.AddScreen(new EndGame("EndGame", Game, show), true);
                    ((MainGame)Game.GameScreen).ResetGame();
                    // ResetGame has already run above, so the wait below happens with the old game
                    // torn down.
                    subState = SubStates.WaitForPlayerInput;
                    break;

                case SubStates.WaitForPlayerInput:

                    // Leaves once the agreed count reaches the needed count; subState goes back to
                    // SetCardAnimation so the next game's handlers start at their first step.
                    if (((MainGame)Game.GameScreen).PlayAgainCounter == ((MainGame)Game.GameScreen).PlayAgainNeeded)
                    {
                        subState = SubStates.SetCardAnimation;
                        Game.Screens.RemoveScreen("EndGame");
                        foreach(Screen s in Game.Screens.GetScreenList())
                        {
                            s.InputBlocked = false;
                        }
                        // Multiplayer restarts through the rematch handshake, timed from here;
                        // single player reseats against freshly picked AI opponents.
                        if(((MainGame)Game.GameScreen).Multiplayer)
                        {
                            this.timer = DateTime.Now;
                            ((MainGame)Game.GameScreen).GamesState = GameStates.WaitForRematchInit;
                        }
                        else
                        {
                            ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeSingleplayerGame;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Sets up a new game. It bumps the stored games-played counter for the mode and builds the
        /// table's piles. It then fills and shuffles both decks, deals two cards to each player,
        /// seeds the scrap pile, mixes six special cards into the deck and places the start token.
        /// </summary>
        public void ProcessStartGame()
        {
            if(((MainGame)Game.GameScreen).Multiplayer)
            {
                // Counters are stored as strings in Game.Configs; a missing or empty value counts
                // as zero, so the first game stores "1".
                string val = Game.Configs.GetValue("GamesPlayedMp");
                int numVal = 0;
                if (!String.IsNullOrEmpty(val))
                {
                    numVal = Int32.Parse(val);
                }
                numVal++;
                Game.Configs.Add("GamesPlayedMp", numVal.ToString());
            }
            else
            {
                // Hard and Easy have their own counters; any other AI level is counted under
                // GamesPlayedSp.
                switch(((MainGame)Game.GameScreen).AiLevel)
                {
                    case AILevel.Hard:
                        string aiHardVal = Game.Configs.GetValue("GamesPlayedSpHard");
                        int aiHardNumVal = 0;
                        if (!String.IsNullOrEmpty(aiHardVal))
                        {
                            aiHardNumVal = Int32.Parse(aiHardVal);
                        }
                        aiHardNumVal++;
                        Game.Configs.Add("GamesPlayedSpHard", aiHardNumVal.ToString());
                        break;
                    case AILevel.Easy:
                        string aiEasyVal = Game.Configs.GetValue("GamesPlayedSpEasy");
                        int aiEasyNumVal = 0;
                        if (!String.IsNullOrEmpty(aiEasyVal))
                        {
                            aiEasyNumVal = Int32.Parse(aiEasyVal);
                        }
                        aiEasyNumVal++;
                        Game.Configs.Add("GamesPlayedSpEasy", aiEasyNumVal.ToString());
                        break;
                    default:
                        string val = Game.Configs.GetValue("GamesPlayedSp");
                        int numVal = 0;
                        if (!String.IsNullOrEmpty(val))
                        {
                            numVal = Int32.Parse(val);
                        }
                        numVal++;
                        Game.Configs.Add("GamesPlayedSp", numVal.ToString());
                        break;
                }
            }
           
            ((MainGame)Game.GameScreen).PauseInput = false;
            ((MainGame)Game.GameScreen).PlayAgainCounter = 0;
            // Vertical lift that places the prop board and scrap pile above screen centre, scaled
            // for the device.
            int centerPieceOffset = (int)(100 * Game.HeightMultiplier);

            #region Create Decks

            // Draw piles sit off screen at (-500, -500) and are hidden; only cards dealt out of
            // them become visible.
            OrderedPile deck = new OrderedPile("Deck", new Vector2(-500, -500), 0, false, 70);
            deck.ShuffleComponent = new DeadSimple();
            deck.Visable = false;
            ((MainGame)Game.GameScreen).Table.AddPile(deck);

            OrderedPile specialDeck = new OrderedPile("SpecialDeck", new Vector2(-500, -500), 0, false, 70);
            specialDeck.ShuffleComponent = new DeadSimple();
            specialDeck.Visable = false;
            ((MainGame)Game.GameScreen).Table.AddPile(specialDeck);
            #endregion

            #region PropBoard
            // The prop board holds the up-to-five cards dealt each round, and its cards are
            // clickable so players can pick from it.
            OrderedPile propBoard = new OrderedPile("PropBoard", new Vector2(175 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2 - centerPieceOffset), 0, true, (int)(150 * Game.WidthMultiplier));
            propBoard.ShuffleComponent = new DeadSimple();
            propBoard.MaxCardCount = 5;
            propBoard.DefaultScale = new Vector2(.65f * Game.WidthMultiplier, .65f * Game.HeightMultiplier);
            propBoard.Clickable = true;
            propBoard.AreCardsClickable = true;
            ((MainGame)Game.GameScreen).Table.AddPile(propBoard);
            #endregion

            #region Score Pile
            ScrapPile scorePile = new ScrapPile("Scrap", new Vector2(UnrealEstateGame.ViewportWidth - 200 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2 - centerPieceOffset), 4.71239f, true, Game.WidthMultiplier, Game.HeightMultiplier);
            scorePile.Clickable = false;
            scorePile.DefaultScale = new Vector2(.45f * Game.WidthMultiplier, .45f * Game.HeightMultiplier);
            ((MainGame)Game.GameScreen).Table.AddPile(scorePile);
            #endregion

            #region Special Card
            // The special-card slot shows a played special card while its effect runs; each
            // handler clears it when the effect ends.
            SpecialCard specialCard = new SpecialCard("SpecialCard", new Vector2(190 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight - 130 * Game.HeightMultiplier), 0, true, Game.WidthMultiplier, Game.HeightMultiplier);
            specialCard.DefaultScale = new Vector2(.8f * Game.WidthMultiplier, .8f * Game.HeightMultiplier);
            specialCard.Clickable = false;
            specialCard.Visable = true;
            ((MainGame)Game.GameScreen).Table.AddPile(specialCard);

            #endregion

            #region Players token
            // The Token pile holds the single start token; SetStartToken moves it beside a
            // player's hand.
            GroupedPile pile = new GroupedPile("Token", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0, true, 0);
            pile.Clickable = false;
            pile.DefaultScale = new Vector2(.25f * Game.WidthMultiplier, .25f * Game.HeightMultiplier);
            pile.Visable = true;
            pile.FrontFacing = false;
            ((MainGame)Game.GameScreen).Table.AddPile(pile);
            pile.AddCard(new StartToken("StartToken", "StartToken", 1, Game.WidthMultiplier, Game.HeightMultiplier,Game));
            #endregion



            // Both decks are emptied before filling, so the card counts below are exact.
            deck.ClearPile();
            specialDeck.ClearPile();
            #region Adding Cards to the Deck

            // Regular deck: 5 + 7 + 6 + 10 + 4 + 12 + 8 = 52 cards of seven kinds.
            for (int i = 0; i < 5; i++)
            {
                deck.AddCard(new ElvenTreehouse("ElvenTreehouse", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            for (int i = 0; i < 7; i++)
            {
                deck.AddCard(new MagicShop("MagicShop", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            for (int i = 0; i < 6; i++)
            {
                deck.AddCard(new Armory("Armory", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }
            
            for (int i = 0; i < 10; i++)
            {
                deck.AddCard(new DwarvenTavern("DwarvenTavern", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            for (int i = 0; i < 4; i++)
            {
                deck.AddCard(new EnchantedCastle("EnchantedCastle", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            for (int i = 0; i < 12; i++)
            {
                deck.AddCard(new HalflingHouse("HalflingHouse", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            for (int i = 0; i < 8; i++)
            {
                deck.AddCard(new WizardsTower("WizardsTower", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }

            // Special deck: two each of eight kinds plus one TrollBridge, 17 cards, of which six
            // enter play below.
            for (int i = 0; i < 2; i++)
            {
                specialDeck.AddCard(new Airship("Airship", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new OrcOutpost("OrcOutpost", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new ThievesGuild("ThievesGuild", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new FairyHouse("FairyHouse", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new GnomishSteamworks("GnomishSteamworks", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new GoblinBank("GoblinBank", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new OgreTent("OgreTent", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
                specialDeck.AddCard(new WitchHut("WitchHut", "CardBack", i, Game.WidthMultiplier, Game.HeightMultiplier, Game));
            }
            specialDeck.AddCard(new TrollBridge("TrollBridge", "CardBack", 0, Game.WidthMultiplier, Game.HeightMultiplier,Game));
            #endregion
            // A shared GameSeed makes every multiplayer client shuffle into the same order; -1,
            // the value single player sets, uses an unseeded shuffle.
            if (((MainGame)Game.GameScreen).GameSeed != -1)
            {
                deck.Shuffle(((MainGame)Game.GameScreen).GameSeed);
                specialDeck.Shuffle(((MainGame)Game.GameScreen).GameSeed);
            }
            else
            {
                deck.Shuffle();
                specialDeck.Shuffle();
            }

            ((MainGame)Game.GameScreen).RandomizeStartingPlayer();

            // Two passes over the seating order give each player two cards, dealt one at a time
            // round the table.
            for (int i = 0; i < 2; i++)
            {
                foreach (Player player in ((MainGame)Game.GameScreen).Players)
                {
                    Card dealt = deck.DealOutCard();
                    dealt.PlayerRef = player;
                    ((MainGame)Game.GameScreen).GetPlayersHand(player.ID.ToString()).AddCard(dealt);
                }
            }

            // Number of deck cards that start face up in the scrap pile, by player count; any
            // other GameType gets none.
            int cardsToScrapPile = 0;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.TwoPlayer:
                    cardsToScrapPile = 4;
                    break;
                case GameType.ThreePlayer:
                    cardsToScrapPile = 7;
                    break;
                case GameType.FourPlayer:
                    cardsToScrapPile = 5;
                    break;
            }

            for (int i = 0; i < cardsToScrapPile; i++)
            {
                ((MainGame)Game.GameScreen).Table.GetPile("Scrap").AddCard(deck.DealOutCard());
            }
            // Six special cards move into the main deck, which is then reshuffled so they are
            // mixed among the regular cards.
            for (int i = 0; i < 6; i++)
            {
                deck.AddCard(specialDeck.DealOutCard());
            }

            // Same seed rule as above; the second seeded shuffle keeps multiplayer clients in
            // step.
            if (((MainGame)Game.GameScreen).GameSeed == -1)
            {
                deck.Shuffle();
            }
            else
            {
                deck.Shuffle(((MainGame)Game.GameScreen).GameSeed);
            }

            // Players[0] receives the start token for the first round.
            SetStartToken(((MainGame)Game.GameScreen).Players[0]);

            // Each round deals exactly five cards, so the deck must be a multiple of five. Two
            // players: 52 - 4 dealt - 4 scrapped + 6 specials = 50. Three players: 52 - 6 - 7 + 6
            // = 45. Four players: 52 - 8 - 5 + 6 = 45.
            if (deck.getAllCardsAsList().Count % 5 != 0)
            {
                throw new Exception("Deck is wrong");
            }

            ((MainGame)Game.GameScreen).GamesState = GameStates.StartRound;
            // Game.Save is set once the new game has been fully built.
            Game.Save = true;
        }

        /// <summary>
        /// Deals a round. It fills the turn queue and deals up to five cards face up onto the prop
        /// board with a staggered grow animation. A WitchHut among them is flown to the special
        /// slot, after which the board is flipped face down and shuffled. Finally RoundCount is set
        /// and control passes to PlayerTurn.
        /// </summary>
        public void ProcessStartRound()
        {

            switch (this.subState)
            {
                // Network processing is held off as well as input until CompleteStep turns both
                // back on.
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    ((MainGame)Game.GameScreen).PauseInput = true; // no play while the round is dealt, until CompleteStep
                    ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").FrontFacing = true;
                    CardsToWaitFor = new List<Card>();

                    // Two-player games queue each player twice, giving four turns against five
                    // prop cards; with three or four players each gets one turn per round.
                    if (((MainGame)Game.GameScreen).GameType == GameType.TwoPlayer)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            foreach (Player player in ((MainGame)Game.GameScreen).Players)
                            {
                                ((MainGame)Game.GameScreen).PlayerTurnQueue.Enqueue(player);
                            }
                        }
                    }
                    else
                    {
                        foreach (Player player in ((MainGame)Game.GameScreen).Players)
                        {
                            ((MainGame)Game.GameScreen).PlayerTurnQueue.Enqueue(player);
                        }
                    }

                    // CurrentPlayer becomes the head of the new queue, and the prop board is made
                    // clickable only when that is the local player.
                    UpdateCurrentPlayer();
                    OrderedPile deck = (OrderedPile)((MainGame)Game.GameScreen).Table.GetPile("Deck");
                    // Deals up to five cards; with an empty deck, as in the final round, the board
                    // stays empty.
                    for (int i = 0; i < 5; i++)
                    {
                        if (deck.Cards.Count > 0)
                        {
                            Card card = deck.DealOutCard();
                            card.FrontFacing = true;
                            CardsToWaitFor.Add(card);
                            // If two WitchHuts come up, the later one is kept here and
                            // CheckForSpecial removes the other.
                            if (card.Name == "WitchHut")
                            {
                                witchHut = card;
                            }
                            ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").AddCard(card);
                        }
                    }

                    List<Card> cards = ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList();
                    // Cards start at scales 0.4, 0.3, 0.2, 0.1 and 0 (times the multipliers) in
                    // board order and all grow to the default scale, so the five cards grow from
                    // different starting sizes.
                    Vector2 scale = new Vector2(.4f * Game.WidthMultiplier, .4f * Game.HeightMultiplier);

                    foreach (Card card in cards)
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").FrontFacing = true;
                        card.Scale = scale;
                        card.CardAnimationState = Card.AnimationState.GrowToDefaultScale;
                        scale -= new Vector2(.1f * Game.WidthMultiplier, .1f * Game.HeightMultiplier);
                    }

                    // Once the deal animations finish, WaitForAnimaition sends the step to
                    // CheckForSpecial.
                    this.subState = SubStates.WaitForAnimaition;

                    break;
                case SubStates.CheckForSpecial:
                    // Marks that the check has run, so WaitForAnimaition won't send the step back
                    // here.
                    specialRan = true;
                    // Without a WitchHut the board is simply laid out and the round starts.
                    if (witchHut != null)
                    {
                        Pile propBoard = ((MainGame)Game.GameScreen).Table.GetPile("PropBoard");
                        foreach (Card card in propBoard.getAllCardsAsList())
                        {
                            if (card != witchHut)
                            {
                                if (card.Name == "WitchHut")
                                {
                                    duplicatesToRemove.Add(card);
                                }
                            }
                        }
                        // Extra WitchHuts leave the board so only one effect happens per round.
                        while (duplicatesToRemove.Count > 0)
                        {
                            propBoard.RemoveCards(duplicatesToRemove[0], false);
                            duplicatesToRemove.RemoveAt(0);
                        }
                        // Only the WitchHut is waited on while it flies to the special slot.
                        this.CardsToWaitFor = new List<Card>();
                        this.CardsToWaitFor.Add(witchHut);
                        SpecialCard specialCard = (SpecialCard)((MainGame)Game.GameScreen).Table.GetPile("SpecialCard");

                        Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(witchHut.Position, specialCard.Position));
                        Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                        witchHut.Velocity = Velocity;
                        witchHut.Destination = specialCard.Position;
                        witchHut.Table = ((MainGame)this.Game.GameScreen).Table;
                        witchHut.FrontFacing = true;
                        witchHut.Rotation = 0;

                        witchHut.CardAnimationState = Card.AnimationState.SpecialCardPlayed;

                        subState = SubStates.WaitForAnimaition;
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").RepositionCards();
                        subState = SubStates.CompleteStep;
                        specialRan = false;
                    }
                    break;
                // One card turns face down every 500 ms. Then, 500 ms after the last flip, the
                // whole board is shuffled with GameSeed so multiplayer clients agree on the hidden
                // order, and the special slot is cleared.
                case SubStates.FlipCardsInPropBoard:
                    if (LastFlipped.AddMilliseconds(500) < DateTime.Now && CardsToWaitFor.Count > 0)
                    {
                        CardsToWaitFor[0].FrontFacing = false;
                        CardsToWaitFor.RemoveAt(0);
                        LastFlipped = DateTime.Now;
                        if (Game.PlaySounds)
                        {
                            Game.Renderer.ReturnCache().Sound("CardFlip").Play();
                        }
                    }
                    if (LastFlipped.AddMilliseconds(500) < DateTime.Now && CardsToWaitFor.Count == 0)
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").FrontFacing = false;
                        ((OrderedPile)((MainGame)Game.GameScreen).Table.GetPile("PropBoard")).Shuffle(((MainGame)Game.GameScreen).GameSeed);
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").RepositionCards();
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                        witchHut = null;
                        subState = SubStates.CompleteStep;
                    }
                    
                

                    break;
                // Three branches. First, the WitchHut has landed (specialRan): queue the board
                // cards for flipping and start a 3 s pause with its sound. Second, during that
                // pause, wait. Third, the deal animations are done, so go to CheckForSpecial.
                case SubStates.WaitForAnimaition:
                    bool cardsMoving = false;
                    foreach (Card card in CardsToWaitFor)
                    {
                        if (card.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }

                    // specialRan is turned off here, so the waitingOnWitch branch must come before
                    // the third one, or the pause would be cut short by a return to
                    // CheckForSpecial.
                    if (cardsMoving == false && specialRan)
                    {
                        CardsToWaitFor.Clear();
                        CardsToWaitFor.AddRange(((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList());
                        LastFlipped = DateTime.Now;
                        specialRan = false;
                        timer = DateTime.Now;
                        if (Game.PlaySounds)
                        {
                            Game.Renderer.ReturnCache().Sound("WitchHut").Play();
                        }
                        waitingOnWitch = true;
                    }
                    
                    else if(waitingOnWitch)
                    {
                        // After 3000 ms the cards start flipping face down.
                        if(timer.AddMilliseconds(3000) < DateTime.Now)
                        {
                            waitingOnWitch = false;
                            subState = SubStates.FlipCardsInPropBoard;
                        }
                    }
                    else if(cardsMoving == false && specialRan == false)
                    {
                        subState = SubStates.CheckForSpecial;
                    }
                    break;
                // RoundCount comes from the deck left after this deal. For example, two players:
                // 50 - 5 = 45, 45 / 5 = 9, then +1 gives 10. Five cards left give 1 and an empty
                // deck gives 0, with no +1 added.
                case SubStates.CompleteStep:
                    CardsToWaitFor.Clear();
                    int deckCount = ((MainGame)Game.GameScreen).Table.GetPile("Deck").getAllCardsAsList().Count;
                    deckCount = deckCount / 5;
                    if(deckCount > 1)
                    {
                        deckCount++;
                    }
                    ((MainGame)Game.GameScreen).RoundCount = deckCount;
                    // subState goes back to SetCardAnimation so the turn handlers start at their
                    // first step.
                    this.subState = SubStates.SetCardAnimation;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).PauseInput = false;
                    ((MainGame)Game.GameScreen).GamesState = GameStates.PlayerTurn;
                    
                    break;
            }

        }

        /// <summary>
        /// Runs each frame of a player's turn. In multiplayer it first checks the room connection
        /// and the local player's idle clock. It then waits out a NoPlay notice, ends a turn with
        /// nothing left to play, lets an AI holding TrollBridge interrupt, checks whether the local
        /// player has any move, or paces the AI's move.
        /// </summary>
        public void ProcessPlayerTurn(Player player, GameTime gameTime, ScreenCollection screens)
        {

            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                // Dropped from the room: exit to the main menu with a Disconnect notice and skip
                // the rest of the turn.
                if (!((MainGame)Game.GameScreen).PhotonHandler.InRoom())
                {
                    ((MainGame)Game.GameScreen).PhotonHandler.LeaveRoom();
                    ((MainGame)Game.GameScreen).Exit = true;
                    Game.Screens.AddScreen(new Disconnect("Disconnect", Game), false);
                    Game.Screens.AddScreen(new MainMenu("MainMenu", Game), true);
                    return;
                }
                else
                {
                    // The boot clock only counts on the local player's turn. On any other turn, or
                    // while it is stopped, BootTimer is set to now each frame, so the 30 s start
                    // from the first frame of the local turn.
                    if (BootTimer != DateTime.MinValue && player == ((MainGame)Game.GameScreen).LocalPlayer)
                    {
                        // TimeSpan.Seconds is the seconds part of the remaining time. With
                        // BootDelay 30000 the span stays under a minute, so the value counts down
                        // from 30 and turns negative only once the deadline is a full second past.
                        // The warning shows while it is 1 to 10.
                        int TimeLeft = (BootTimer.AddMilliseconds(BootDelay) - DateTime.Now).Seconds;
                        if (TimeLeft <= 10 && TimeLeft > 0)
                        {
                            ((MainGame)Game.GameScreen).WarnPlayerOfBoot = true;
                            ((MainGame)Game.GameScreen).BootTimerSecondsLeft = (BootTimer.AddMilliseconds(BootDelay) - DateTime.Now).Seconds;
                        }
                        else if ((BootTimer.AddMilliseconds(BootDelay) - DateTime.Now).Seconds < 0)
                        {
                            // Booted: strip the extra screens, leave the room, unblock input and
                            // return to the main menu with a Disconnect notice.
                            for (int i = 0; i < Game.Screens.GetScreenList().Count; i++)
                            {
                                if (Game.Screens.GetScreenList()[i].Name != "Options"
                                    && Game.Screens.GetScreenList()[i].Name != "MainGame")
                                {
                                    Game.Screens.RemoveScreen(Game.Screens.GetScreenList()[i].Name);
                                }
                            }
                            ((MainGame)Game.GameScreen).Exit = true;
                            if (Game.PhotonHandler.InRoom())
                            {
                                Game.PhotonHandler.LeaveRoom();
                            }
                            foreach(Screen s in Game.Screens.GetScreenList())
                            {
                                s.InputBlocked = false;
                            }
                            Game.Screens.AddScreen(new Disconnect("Disconnect", Game), false);
                            Game.Screens.AddScreen(new MainMenu("MainMenu", Game), true);
                            return;
                        }
                        else
                        {
                            ((MainGame)Game.GameScreen).WarnPlayerOfBoot = false;
                        }
                    }
                    else
                    {
                        BootTimer = DateTime.Now;
                    }
                }
            }
            switch (this.subState)
            {
                // NoPlay is showing: after 5000 ms remove it and end the turn with no score; in
                // multiplayer the local current player also sends a NoPlay message to the others.
                case SubStates.WaitForPlayerInput:
                    if (timer.AddMilliseconds(5000) < DateTime.Now)
                    {
                        Game.Screens.RemoveScreen("NoPlay");
                        LastPointsScored = 0;
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                        if (((MainGame)Game.GameScreen).CurrentPlayer.ID == ((MainGame)Game.GameScreen).LocalPlayer.ID
                        && ((MainGame)Game.GameScreen).Multiplayer)
                        {
                            ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.NoPlay, "", true);
                        }
                    }
                    break;
                default:
                    // The turn ends at once when the prop board is empty and either this hand or
                    // the scrap pile is empty, since no pick or score remains.
                    if ((player.handReference.Cards.Count == 0 && ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count == 0)
                        || (((MainGame)Game.GameScreen).Table.GetPile("Scrap").getAllCardsAsList().Count == 0 && ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count == 0))
                    {
                        LastPointsScored = 0;
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                    }
                    else
                    {
                        // An AI holding TrollBridge may interrupt another player's score, passing
                        // the p.rand.NextDouble() > .01 check about 99% of the time. The loop
                        // doesn't stop at a match, so with several candidates the last one in
                        // Players order is kept.
                        if(!TrollBridgeInPlay && LastPointsScored > 0)
                        {
                            foreach(Player p in ((MainGame)Game.GameScreen).Players)
                            {
                                if(p.handReference.Cards.ContainsKey("TrollBridge") && p.Type == PlayerType.AI
                                    && !(LastPlayerScored == p.ID) 
                                    && p.rand.NextDouble() > .01)
                                {
                                    InterruptingPlayer = p;
                                    ((MainGame)Game.GameScreen).GamesState = GameStates.TrollBridge;
                                    TrollBridgeInPlay = true;
                                }
                            }
                        }
                        switch (player.Type)
                        {
                            case PlayerType.Local:

                                // The local player is only checked while the prop board is empty;
                                // while prop cards remain, the player picks one and nothing is
                                // checked here.
                                if (((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count == 0)
                                {
                                    // shortCircuit records that some play is still possible:
                                    // GoblinBank with a non-empty scrap pile, TrollBridge against
                                    // another player's last score, or a hand card whose name
                                    // matches a scrap group.
                                    bool shortCircuit = false;
                                    if (((MainGame)Game.GameScreen).LocalPlayer.handReference.Cards.ContainsKey("GoblinBank")
                                        && ((ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap")).Cards.Count != 0)
                                    {
                                        shortCircuit = true;
                                    }
                                    if (((MainGame)Game.GameScreen).LocalPlayer.handReference.Cards.ContainsKey("TrollBridge")
                                        && LastPointsScored != 0
                                        && LastPlayerScored != ((MainGame)Game.GameScreen).LocalPlayer.ID)
                                    {
                                        shortCircuit = true;
                                    }
                                    else if (((ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap")).Cards.Count != 0)
                                    {
                                        foreach (string name in ((MainGame)Game.GameScreen).LocalPlayer.handReference.Cards.Keys)
                                        {
                                            if (((ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap")).Cards.ContainsKey(name))
                                            {
                                                shortCircuit = true;
                                                break;
                                            }
                                        }
                                    }
                                    // With no play found, the NoPlay screen opens and the 5 s wait
                                    // above runs.
                                    if (!shortCircuit)
                                    {
                                        timer = DateTime.Now;
                                        Game.Screens.AddScreen(new NoPlay("NoPlay", Game), true);
                                        this.subState = SubStates.WaitForPlayerInput;
                                    }
                                }
                                break;
                            case PlayerType.AI:
                                switch (aiState)
                                {

                                    // AI moves are paced through aiState so each comes about a
                                    // second after the last.
                                    case AIState.Start:
                                        timer = DateTime.Now;
                                        aiState = AIState.Waiting;
                                        break;
                                    case AIState.Waiting:
                                        if (timer.AddMilliseconds(1000) < DateTime.Now)
                                        {
                                            aiState = AIState.Playing;
                                        }
                                        break;
                                    case AIState.Playing:
                                        // AIUpdate reports whether the AI's turn should end; the
                                        // last score is then zeroed so it doesn't carry into the
                                        // next turn.
                                        bool endTurn = player.AIUpdate(Game);
                                        aiState = AIState.Start;
                                        if (endTurn)
                                        {
                                            LastPointsScored = 0;
                                            ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                    break;

            }
        }
        /// <summary>
        /// Acts on the player's selection. A picked prop card flies to the hand. A selected hand
        /// card that matches a scrap group flies to the centre with that group for points. A
        /// special card hands off to HandleSpecialCards.
        /// </summary>
        public void ProcessResolveTurn(Player player)
        {
            // The player has acted, so the idle-boot clock stops and its warning is cleared.
            this.BootTimer = DateTime.MinValue;
            ((MainGame)Game.GameScreen).WarnPlayerOfBoot = false;

            switch (subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;

                    LastScoredCardName = null;
                    LastPointsScored = 0;
                    CardsToWaitFor = new List<Card>();

                    // Only the first selected prop card is handled; the loop breaks after it.
                    foreach (Card card in ((JallaNo.Spoke.FieldObjects.OrderedPile)((MainGame)Game.GameScreen).Table.GetPile("PropBoard")).getAllCardsAsList())
                    {
                        if (card.Selected)
                        {
                            // These four specials take effect straight from the prop board;
                            // subState stays SetCardAnimation, the case ProcessSpecialCards starts
                            // at.
                            if(card.Name == "GnomishSteamworks" ||
                                card.Name == "ThievesGuild" ||
                                card.Name == "FairyHouse" ||
                                card.Name == "Airship")
                            {
                                ((MainGame)Game.GameScreen).GamesState = GameStates.HandleSpecialCards;
                                return;
                            }
                            // The card flies to the existing hand group of the same name, or to
                            // the hand's position for a new name.
                            if (player.handReference.Cards.ContainsKey(card.Name))
                            {
                                card.Destination = player.handReference.Cards[card.Name][0].Position;
                            }
                            else
                            {
                                card.Destination = player.handReference.Position;
                            }
                            Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card.Position, card.Destination));
                            Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                            card.Velocity = Velocity;
                            card.PlayerRef = player;
                            card.Table = ((MainGame)this.Game.GameScreen).Table;

                            card.CardAnimationState = Card.AnimationState.PropToHand;
                            CardsToWaitFor.Add(card);
                            break;
                        }

                    }
                    // With no prop pick, the selected hand card is looked for next.
                    if (CardsToWaitFor.Count == 0)
                    {
                        foreach (Card card in player.handReference.getAllCardsAsList())
                        {
                            if (card.Selected)
                            {
                                // A special hand card is handed off; the break ends the search
                                // with CardsToWaitFor empty, so subState stays at SetCardAnimation
                                // for ProcessSpecialCards.
                                if(card.MetaData.ContainsKey("Special"))
                                {
                                    ((MainGame)Game.GameScreen).GamesState = GameStates.HandleSpecialCards;
                                    break;
                                }
                                ScrapPile score = (ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap");
                                Vector2 rotationDirection = new Vector2((UnrealEstateGame.ViewportWidth / 2), (UnrealEstateGame.ViewportHeight / 2));
                                // Scores only if the scrap pile has a group of the same name;
                                // ScoreAction computes the points from both groups.
                                if (score.Cards.ContainsKey(card.Name))
                                {
                                    LastScoredCardName = card.Name;
                                    List<Card> handCards = player.handReference.Cards[card.Name];
                                    List<Card> scrapCards = score.Cards[card.Name];
                                    LastPointsScored = ScoreAction(handCards, scrapCards);
                                    player.Score += LastPointsScored;
                                    LastPlayerScored = player.ID;

                                    foreach (Card cards in handCards)
                                    {
                                        Matrix rotation3 = Matrix.CreateRotationZ(
                                            VectorMath.AngleBetweenTwoVectors(
                                                cards.Position, rotationDirection));
                                        Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                        cards.Velocity = Velocity;
                                        cards.Destination = rotationDirection;
                                        cards.Table = ((MainGame)this.Game.GameScreen).Table;
                                        cards.FrontFacing = true;
                                        cards.Rotation = 0;

                                        cards.CardAnimationState = Card.AnimationState.ToCenter;
                                        CardsToWaitFor.Add(cards);
                                    }
                                    foreach (Card cards in scrapCards)
                                    {

                                        Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(cards.Position, rotationDirection));
                                        Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                        cards.Velocity = Velocity;
                                        cards.Destination = rotationDirection;
                                        cards.Table = ((MainGame)this.Game.GameScreen).Table;
                                        cards.Rotation = 0;

                                        cards.CardAnimationState = Card.AnimationState.ToCenter;
                                        CardsToWaitFor.Add(cards);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // With no selection, or a hand card that neither scores nor is special,
                    // subState stays at SetCardAnimation and the search runs again next frame.
                    if (CardsToWaitFor.Count > 0)
                    {
                        subState = SubStates.WaitForAnimaition;
                    }
                    break;
                case SubStates.WaitForAnimaition:
                    bool cardsMoving = false;
                    foreach (Card card in CardsToWaitFor)
                    {
                        if (card.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }
                    if (!cardsMoving)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;
                case SubStates.CompleteStep:
                    // Points lead to Scoring with subState reset; otherwise EndTurn follows, and
                    // ProcessEndTurn resets subState there.
                    if (LastPointsScored > 0)
                    {
                        this.subState = SubStates.SetCardAnimation;
                        ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                        ((MainGame)Game.GameScreen).GamesState = GameStates.Scoring;
                        break;
                    }

                    ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                    break;
            }
        }
        /// <summary>
        /// Shows the Score screen for the last scored card and ends the turn once that screen is
        /// gone.
        /// </summary>
        public void processScoring()
        {
            switch (subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;

                    Game.Screens.AddScreen(new Score("Score", Game, LastScoredCardName), false);

                    subState = SubStates.WaitForAnimaition;

                    break;
                case SubStates.WaitForAnimaition:
                    // ScorePresent ends true only when the list has screens and none of them is
                    // named "Score", that is, once the score screen has closed.
                    bool ScorePresent = false;
                    foreach (Screen screen in Game.Screens.GetScreenList())
                    {
                        if (screen.Name == "Score")
                        {
                            ScorePresent = false;
                            break;
                        }
                        ScorePresent = true;
                    }

                    if (ScorePresent)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;
                case SubStates.CompleteStep:
                    // The turn ends directly from here instead of through an EndTurn state.
                    ProcessEndTurn();
                    break;
            }
        }
        /// <summary>
        /// Removes the finished player from the turn queue and picks the next state. That is
        /// WaitingForAcks while a sent move is unacknowledged, ResolveRound when the queue is
        /// empty, and PlayerTurn otherwise.
        /// </summary>
        public void ProcessEndTurn()
        {
            this.BootTimer = DateTime.MinValue;
            ((MainGame)Game.GameScreen).PauseInput = false;
            // Reset so the next handler starts at its first step.
            this.subState = SubStates.SetCardAnimation;
            ((MainGame)Game.GameScreen).CanProcessPhoton = true;
            // Queue.Dequeue throws on an empty queue, so this must run once per queued turn.
            this.CardsToWaitFor.Clear();
            ((MainGame)Game.GameScreen).PlayerTurnQueue.Dequeue();

            // With the queue now empty, UpdateCurrentPlayer leaves CurrentPlayer as the player who
            // just finished.
            UpdateCurrentPlayer();

            // A non-empty LastMessageIdSent means a move still awaits acknowledgements;
            // processWaitingForAcks makes the same queue decision once they arrive.
            if (((MainGame)Game.GameScreen).LastMessageIdSent != Guid.Empty)
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.WaitingForAcks;
            }
            else
            {
                if (((MainGame)Game.GameScreen).PlayerTurnQueue.Count == 0)
                {
                    ((MainGame)Game.GameScreen).GamesState = GameStates.ResolveRound;
                }
                else
                {
                    ((MainGame)Game.GameScreen).GamesState = GameStates.PlayerTurn;
                }
            }
        }

        /// <summary>
        /// Holds play until each peer has acknowledged the last message. It re-sends about once a
        /// second, and after ten re-sends it either moves on without the AI entries or exits to the
        /// main menu.
        /// </summary>
        public void processWaitingForAcks()
        {
            //if we got all of our acks
            if (((MainGame)Game.GameScreen).WaitingForAcksFrom.Count == 0)
            {
                // An open EndGame screen means the acks were for a play-again message, so control
                // returns to EndGame's WaitForPlayerInput.
                if (this.Game.Screens.GetScreen("EndGame") != null)
                {
                    ((MainGame)Game.GameScreen).GamesState = GameStates.EndGame;
                    ((MainGame)Game.GameScreen).GameStateProcessor.subState = SubStates.WaitForPlayerInput;
                }
                else
                {
                    if (((MainGame)Game.GameScreen).PlayerTurnQueue.Count == 0)
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.ResolveRound;
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.PlayerTurn;
                    }
                    ((MainGame)Game.GameScreen).resendTimes = 0;
                }
            }
            else
            {
                //If Mulitplayer don't allow resend too many
                if (((MainGame)Game.GameScreen).resendTimes == 10)
                {
                    // After ten re-sends during end game, stop waiting and return to the EndGame
                    // screen.
                    if (this.Game.Screens.GetScreen("EndGame") != null)
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndGame;
                        ((MainGame)Game.GameScreen).GameStateProcessor.subState = SubStates.WaitForPlayerInput;
                        return;
                    }
                    else
                    {
                        // AI entries are dropped from the wait set one by one; if that empties it,
                        // play continues, otherwise the game exits with a Disconnect notice.
                        foreach (Player player in ((MainGame)Game.GameScreen).Players)
                        {
                            if (player.Type == PlayerType.AI)
                            {
                                ((MainGame)Game.GameScreen).WaitingForAcksFrom.Remove(player.ID.ToString());
                            }
                            //if we got all of our acks
                            if (((MainGame)Game.GameScreen).WaitingForAcksFrom.Count == 0)
                            {
                                if (((MainGame)Game.GameScreen).PlayerTurnQueue.Count == 0)
                                {
                                    ((MainGame)Game.GameScreen).GamesState = GameStates.ResolveRound;
                                }
                                else
                                {
                                    ((MainGame)Game.GameScreen).GamesState = GameStates.PlayerTurn;
                                }
                                ((MainGame)Game.GameScreen).resendTimes = 0;
                                return;

                            }
                        }
                        ((MainGame)Game.GameScreen).Exit = true;
                        Game.Screens.AddScreen(new Disconnect("Disconnect", Game), true);
                        Game.Screens.AddScreen(new MainMenu("MainMenu", Game), true);
                    }
                }
                //Did we get exited early
                if (!((MainGame)Game.Screens.GetScreen("MainGame")).Exit)
                {
                    // Re-sends at most once per ResendDelay (1000 ms), and resendTimes counts
                    // them, so about ten seconds pass before the give-up check above.
                    if (((MainGame)Game.GameScreen).LastResend.AddMilliseconds(ResendDelay) < System.DateTime.Now)
                    {
                        if(((MainGame)Game.GameScreen).Screens.GetScreen("EndGame")!=null)
                        {
                            ((MainGame)Game.GameScreen).LastResend = System.DateTime.Now;
                            ((MainGame)Game.GameScreen).resendTimes++;
                            // During end game the PlayAgain message is re-sent; otherwise the
                            // stored CardPlayed message for LastMessageIdSent is.
                            UnrealEstate_Android.Networking.Messages.PlayAgain pAgain
                                = new UnrealEstate_Android.Networking.Messages.PlayAgain(((MainGame)Game.GameScreen).LocalPlayer.ID, true);
                            ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.PlayAgain, pAgain.ToMessage(), true);
                            ((MainGame)Game.GameScreen).HasResent = true;
                        }
                        else
                        {

                            ((MainGame)Game.GameScreen).LastResend = System.DateTime.Now;
                            ((MainGame)Game.GameScreen).resendTimes++;
                            ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.CardPlayed, ((MainGame)Game.GameScreen).CardPlayedMessages[((MainGame)Game.GameScreen).LastMessageIdSent].ToMessage(), true);
                            ((MainGame)Game.GameScreen).HasResent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Seats a single-player game with the local player at the bottom and one to three AI
        /// opponents round the table, then moves to StartGame.
        /// </summary>
        public void processInitializeSingleplayerGame()
        {


            ((MainGame)Game.GameScreen).GameSeed = -1;
            // GameSeed -1, set just above, makes ProcessStartGame use unseeded shuffles. The loop
            // draws indices 0 to 19 until three distinct ones are found; two- and three-player
            // games use only the first one or two.
            Random rand = new Random();
            float playerRotation = 0;
            bool loop = true;
            List<int> randomAIPlayerOrder = new List<int>();
            while (loop)
            {
                int num = rand.Next(0, 20);
                if (!randomAIPlayerOrder.Contains(num))
                {
                    randomAIPlayerOrder.Add(num);
                    if (randomAIPlayerOrder.Count == 3)
                    {
                        loop = false;
                    }
                }
            }

            // Seats: two players put the AI at the top with rotation 3.1416. Three add the left
            // seat at 1.5708 before the top. Four add the right seat at about 4.7124. These are
            // the rotations SetStartToken compares against.
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.TwoPlayer:
                    AddPlayer(Game.PlayerName, PlayerType.Local, new Vector2(UnrealEstateGame.ViewportWidth / 2f, UnrealEstateGame.ViewportHeight - heightOffSet),
                        playerRotation, 0);
                    playerRotation = playerRotation + 3.1416f;

                    AddPlayer(AIPlayers[randomAIPlayerOrder[0]], PlayerType.AI, new Vector2(UnrealEstateGame.ViewportWidth / 2f, heightOffSet2),
                        playerRotation, 0, Guid.NewGuid());
                    break;
                case GameType.ThreePlayer:
                    AddPlayer(Game.PlayerName, PlayerType.Local, new Vector2(UnrealEstateGame.ViewportWidth / 2f, UnrealEstateGame.ViewportHeight - heightOffSet),
                        playerRotation, 0);
                    playerRotation = playerRotation + 1.5708f;
                    AddPlayer(AIPlayers[randomAIPlayerOrder[0]], PlayerType.AI, new Vector2(-100 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2f),
                        playerRotation, 0, Guid.NewGuid());
                    playerRotation = playerRotation + 1.5708f;
                    AddPlayer(AIPlayers[randomAIPlayerOrder[1]], PlayerType.AI, new Vector2(UnrealEstateGame.ViewportWidth / 2f, heightOffSet2),
                        playerRotation, 0, Guid.NewGuid());
                    break;
                case GameType.FourPlayer:

                    AddPlayer(Game.PlayerName, PlayerType.Local, new Vector2(UnrealEstateGame.ViewportWidth / 2f, UnrealEstateGame.ViewportHeight - heightOffSet),
                        playerRotation, 0);
                    playerRotation = playerRotation + 1.5708f;
                    AddPlayer(AIPlayers[randomAIPlayerOrder[0]], PlayerType.AI, new Vector2(-100 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2f),
                        playerRotation, 0, Guid.NewGuid());
                    playerRotation = playerRotation + 1.5708f;
                    AddPlayer(AIPlayers[randomAIPlayerOrder[1]], PlayerType.AI, new Vector2(UnrealEstateGame.ViewportWidth / 2f, heightOffSet2),
                        playerRotation, 0, Guid.NewGuid());
                    playerRotation = playerRotation + 1.5708f;
                    AddPlayer(AIPlayers[randomAIPlayerOrder[2]], PlayerType.AI, new Vector2(UnrealEstateGame.ViewportWidth - widthOffset2, UnrealEstateGame.ViewportHeight / 2f),
                       playerRotation, 0, Guid.NewGuid());
                    break;

            }
            // LocalPlayer becomes the first player whose Name equals Game.PlayerName.
            foreach (Player player in ((MainGame)Game.GameScreen).Players)
            {
                if (player.Name == Game.PlayerName)
                {
                    ((MainGame)Game.GameScreen).LocalPlayer = player;
                    break;
                }
            }

            // subState reset so ProcessStartGame's successors begin at their first step.
            subState = SubStates.SetCardAnimation;
            ((MainGame)Game.GameScreen).GamesState = GameStates.StartGame;
        }


        /// <summary>
        /// Points = card Value x hand cards of that name x scrap cards of that name. For example,
        /// Value 3 with two in hand and four in scrap gives 3 x 2 = 6, then 6 x 4 = 24. The Value
        /// is read from the first hand card only, so handCards must be non-empty, and a card
        /// without a Value entry scores 0.
        /// </summary>
        private int ScoreAction(List<Card> handCards, List<Card> scrapCards)
        {
            int handTotal = 0;
            if (handCards[0].MetaData.ContainsKey("Value"))
            {
                handTotal = (Int32.Parse(handCards[0].MetaData["Value"])) * (handCards.Count);
                return (scrapCards.Count * (handTotal));
            }
            return 0;
        }

        /// <summary>
        /// Ends a round. Players are reordered and the start token moves to the new first player.
        /// Leftover regular prop cards go to the scrap pile and leftover specials are removed. Then
        /// the next round starts, or the final round once the deck is empty, or LastCardPlays after
        /// that.
        /// </summary>
        public void ProcessResolveRound()
        {
            ((MainGame)Game.GameScreen).PauseInput = true;

            switch (this.subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    CardsToWaitFor = new List<Card>();

                    ((MainGame)Game.GameScreen).ReorderPlayers();
                    // The start token goes to whoever ReorderPlayers put first.
                    SetStartToken(((MainGame)Game.GameScreen).Players[0]);
                    OrderedPile propBoard = (OrderedPile)((MainGame)Game.GameScreen).Table.GetPile("PropBoard");
                    ScrapPile score = (ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap");
                    List<Card> cardList = propBoard.getAllCardsAsList();
                    List<Card> specialCards = new List<Card>();
                    foreach (Card card in cardList)
                    {
                        if (card.MetaData.ContainsKey("Special"))
                        {
                            specialCards.Add(card);
                        }
                        else
                        {
                            // Each leftover card joins the scrap group of the same name if one
                            // exists, else the scrap pile's position.
                            if (score.Cards.ContainsKey(card.Name))
                            {
                                card.Destination = score.Cards[card.Name][0].Position;
                            }
                            else
                            {
                                card.Destination = score.Position;
                            }
                            Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card.Position, card.Destination));
                            Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                            card.Velocity = Velocity;
                            card.Table = ((MainGame)this.Game.GameScreen).Table;

                            card.CardAnimationState = Card.AnimationState.PropToScrap;
                            CardsToWaitFor.Add(card);
                        }

                    }
                    // Specials left on the board are removed from it without going to the scrap
                    // pile.
                    if (specialCards.Count > 0)
                    {
                        foreach (Card card in specialCards)
                        {
                            propBoard.RemoveCards(card, false);
                        }
                    }

                    this.subState = SubStates.WaitForAnimaition;
                    break;
                case SubStates.WaitForAnimaition:
                    bool cardsMoving = false;
                    foreach (Card card in CardsToWaitFor)
                    {
                        if (card.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }
                    if (!cardsMoving)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;
                case SubStates.CompleteStep:
                    CardsToWaitFor.Clear();
                    // The first time the deck is empty, one more round runs with FinalRound set.
                    // ProcessStartRound deals nothing then, so that round starts with an empty
                    // prop board.
                    if (((MainGame)Game.GameScreen).Table.GetPile("Deck").getAllCardsAsList().Count < 1 && FinalRound == false)
                    {
                        FinalRound = true;
                        ((MainGame)Game.GameScreen).GamesState = GameStates.StartRound;
                    }
                    else if (FinalRound)
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.LastCardPlays;
                        // Starts the 2 s window that processLastCardPlays waits out.
                        timer = DateTime.Now;
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.StartRound;
                    }
                    // Reset so StartRound or the next state's handler starts at its first step.
                    this.subState = SubStates.SetCardAnimation;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    break;
            }
        }

        /// <summary>
        /// Gives a 2000 ms window with input on after the final round before switching to EndGame.
        /// </summary>
        public void processLastCardPlays()
        {
            ((MainGame)Game.GameScreen).PauseInput = false;
            if (timer.AddMilliseconds(2000) < DateTime.Now)
            {
                ((MainGame)Game.GameScreen).PauseInput = false;
                ((MainGame)Game.GameScreen).GamesState = GameStates.EndGame;
            }
        }

        /// <summary>
        /// Places the token pile beside a hand by its rotation: above at 0, to the right at 1.5708,
        /// below at 3.1416 and to the left at 4.7124. The comparisons use exact float equality, so
        /// any other rotation leaves the pile where it was. The token cards are then moved onto the
        /// pile position.
        /// </summary>
        private void SetStartToken(Player player)
        {
            if (player.handReference.Rotation == 0)
            {
                ((MainGame)Game.GameScreen).Table.GetPile("Token").Position = player.handReference.Position
                    - (new Vector2(0, 45 * Game.HeightMultiplier));
            }
            else if (player.handReference.Rotation == 1.5708f)
            {
                ((MainGame)Game.GameScreen).Table.GetPile("Token").Position = player.handReference.Position
                    + (new Vector2(235 * Game.WidthMultiplier, 0));
            }
            else if (player.handReference.Rotation == 3.1416f)
            {
                ((MainGame)Game.GameScreen).Table.GetPile("Token").Position = player.handReference.Position
                    + (new Vector2(0, 270 * Game.HeightMultiplier));

            }
            else if (player.handReference.Rotation == 4.7124f)
            {
                ((MainGame)Game.GameScreen).Table.GetPile("Token").Position = player.handReference.Position
                    - (new Vector2(105 * Game.WidthMultiplier, 0));
            }
            foreach (Card card in ((MainGame)Game.GameScreen).Table.GetPile("Token").getAllCardsAsList())
            {
                card.Position = ((MainGame)Game.GameScreen).Table.GetPile("Token").Position;
            }
        }
        /// <summary>
        /// Runs while the local player owes a FairyHouse discard: a warning shows after 5 s, and in
        /// multiplayer after 10 s a random hand card is selected and clicked as if the player did
        /// it.
        /// </summary>
        public void WaitingOnDiscard(Player player)
        {
            ((MainGame)Game.GameScreen).PauseInput = false;
            if (timer.AddMilliseconds(5000) < DateTime.Now)
            {
                ((MainGame)Game.GameScreen).WarnPlayer = true;
            }

            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                if (timer.AddMilliseconds(10000) < DateTime.Now)
                {
                    int numberCount = player.handReference.getAllCardsAsList().Count;
                    Card card = player.handReference.getAllCardsAsList()[player.rand.Next(0, numberCount)];
                    card.Selected = true;
                    card.ParentPile.OnClick(Game, player.ID, card);
                    ((MainGame)Game.GameScreen).WarnPlayer = false;
                }
            }
        }

        public Card ProcessDiscarding(Player player)
        {
            return ProcessDiscardingWorker(player, false);
        }
        public Card ProcessDiscarding_OrcOutpost(Player player)
        {
            return ProcessDiscardingWorker(player, true);
        }
        /// <summary>
        /// Removes the chosen card from the hand, the selected one or else the first, and returns
        /// it. The FairyHouse handler resumes at WaitForOtherPlayers, where the smaller hand counts
        /// as a discard; the OrcOutpost variant resumes the chained FairyHouse state.
        /// </summary>
        public Card ProcessDiscardingWorker(Player player, bool orcOutpost)
        {
            ((MainGame)Game.GameScreen).PauseInput = true;
            ((MainGame)Game.GameScreen).WarnPlayer = false;
            Card cardtoDiscard = null;
            foreach (Card card in player.handReference.getAllCardsAsList())
            {
                if (card.Selected)
                {
                    cardtoDiscard = card;
                    break;
                }
            }
            if (cardtoDiscard == null)
            {
                cardtoDiscard = player.handReference.getAllCardsAsList()[0];
            }
            player.handReference.RemoveCards(cardtoDiscard, false);

            if (orcOutpost)
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.FairyHouse_OrcOutpost;
            }
            else
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.FairyHouse;
            }

            subState = SubStates.WaitForOtherPlayers;
            return cardtoDiscard;
        }


        /// <summary>
        /// Starts a special card's effect. It finds the selected card in hand, else on the prop
        /// board, and flies it to the special slot. It then switches GamesState to that card's
        /// handler with subState WaitForSpecialCardAnimation, the case each handler polls first.
        /// </summary>
        public void ProcessSpecialCards(Player player)
        {
            switch (subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    ((MainGame)Game.GameScreen).PauseInput = true;
                    Card card = null;
                    foreach (Card c in player.handReference.getAllCardsAsList())
                    {
                        if (c.Selected)
                        {
                            card = c;
                            break;
                        }
                    }
                    if (card == null)
                    {
                        foreach (Card c in ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList())
                        {
                            if (c.Selected)
                            {
                                card = c;
                                break;
                            }
                        }
                    }
                    // With no selected card, nothing changes this frame.
                    if (card != null)
                    {
                        SpecialCard specialCard = (SpecialCard)((MainGame)Game.GameScreen).Table.GetPile("SpecialCard");
                        Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card.Position, specialCard.Position));
                        Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                        card.Velocity = Velocity;
                        card.Destination = specialCard.Position;
                        card.Table = ((MainGame)this.Game.GameScreen).Table;
                        card.FrontFacing = true;
                        card.Rotation = 0;

                        card.CardAnimationState = Card.AnimationState.SpecialCardPlayed;
                        // CardsToWaitFor is appended to, not replaced; ProcessResolveTurn created
                        // it empty just before the hand-off.
                        CardsToWaitFor.Add(card);
                        subState = SubStates.WaitForSpecialCardAnimation;

                        switch (card.Name)
                        {
                            case "Airship":
                                GroupedPile discardPile = null;
                                // Airship: the local player's hand and the prop board are locked
                                // while a card is taken from the scrap pile.
                                if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                                {
                                    discardPile = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                                    ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = false;
                                    discardPile.Clickable = false;
                                }
                                ((MainGame)Game.GameScreen).GamesState = GameStates.Airship;
                                break;
                            case "FairyHouse":
                                ((MainGame)Game.GameScreen).GamesState = GameStates.FairyHouse;
                                break;
                            case "GnomishSteamworks":
                                if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                                {
                                    GroupedPile orderedPile = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                                    ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = false;
                                    orderedPile.Clickable = false;
                                }
                                ((MainGame)Game.GameScreen).GamesState = GameStates.GnomishSteamworks;
                                break;
                            case "GoblinBank":
                                // GoblinBank scores one point per card in the scrap pile at once,
                                // so 9 scrap cards give 9 points; setting LastPlayerScored makes
                                // the score a TrollBridge target.
                                LastPointsScored = ((MainGame)Game.GameScreen).Table.GetPile("Scrap").getAllCardsAsList().Count;
                                player.Score += LastPointsScored;
                                LastPlayerScored = player.ID;
                                ((MainGame)Game.GameScreen).GamesState = GameStates.GoblinBank;
                                break;
                            case "OgreTent":
                                if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                                {
                                    ((MainGame)Game.GameScreen).CurrentPlayer.handReference.Clickable = false;
                                }
                                ((MainGame)Game.GameScreen).GamesState = GameStates.OgreTent;
                                break;
                            case "OrcOutpost":
                                if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                                {
                                    ((MainGame)Game.GameScreen).CurrentPlayer.handReference.Clickable = false;
                                }
                                ((MainGame)Game.GameScreen).GamesState = GameStates.OrcOutpost;
                                break;
                            case "ThievesGuild":
                                if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                                {
                                    GroupedPile orderedPile = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                                    ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = false;
                                    orderedPile.Clickable = false;
                                }
                                // ThievesGuild: the other players' hands become clickable so one
                                // of them can be chosen.
                                foreach (Player p in ((MainGame)Game.GameScreen).Players)
                                {
                                    if (p != ((MainGame)Game.GameScreen).CurrentPlayer)
                                    {
                                        p.handReference.Clickable = true;
                                    }
                                }
                                ((MainGame)Game.GameScreen).GamesState = GameStates.ThievesGuild;
                                break;

                        }

                    }
                    break;
                // After the animation the slot is cleared, and CompleteStep ends the turn.
                case SubStates.WaitForAnimaition:
                    bool cardMoving = false;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardMoving = true;
                            break;
                        }
                    }
                    if (!cardMoving)
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                        subState = SubStates.CompleteStep;
                    }
                    break;
                case SubStates.CompleteStep:
                    ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                    break;
            }
        }

        /// <summary>
        /// Makes the head of the turn queue current without removing it, and lets only the local
        /// player click the prop board on their own turn. A null or empty queue leaves everything
        /// unchanged.
        /// </summary>
        private void UpdateCurrentPlayer()
        {
            if (((MainGame)Game.GameScreen).PlayerTurnQueue != null)
            {
                if (((MainGame)Game.GameScreen).PlayerTurnQueue.Count > 0)
                {
                    try
                    {
                        ((MainGame)Game.GameScreen).CurrentPlayer = ((MainGame)Game.GameScreen).PlayerTurnQueue.Peek();
                    }
                    catch (Exception e)
                    {
                        // Rethrows with the method's name added to the message.
                        throw new Exception("GameStateProcessor UpdateCurrentPlayer - " + e.ToString());
                    }
                    if (((MainGame)Game.GameScreen).LocalPlayer.ID == ((MainGame)Game.GameScreen).CurrentPlayer.ID)
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = true;
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").UpdateCardsClickable(true);
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = false;
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").UpdateCardsClickable(false);
                    }
                }
            }
        }

        public void processThievesGuild(Player player)
        {
            processThievesGuildWorker(player, false);
        }
        public void processThievesGuild_OrcOutpost(Player player)
        {
            processThievesGuildWorker(player, true);
        }

        /// <summary>
        /// ThievesGuild takes a card from an opponent. After the card lands, the local player
        /// chooses a hand (SelectHand) and then a card in it (SelectCardInHand); an AI goes
        /// straight to choosing a card. Neither choosing case moves subState itself. With
        /// orcOutpost the effect returns to OrcOutpost instead of ending the turn, and each case
        /// rethrows errors tagged with its step.
        /// </summary>
        public void processThievesGuildWorker(Player player, bool orcOutpost)
        {
            switch (subState)
            {
                // Only turns off network processing; ProcessSpecialCards has already moved
                // subState on to WaitForSpecialCardAnimation.
                case SubStates.SetCardAnimation:
                    try
                    {
                        ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-SetCardAnimation: " + e.ToString());
                    }
                    break;
                case SubStates.WaitForSpecialCardAnimation:
                    try
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            // timer marks the card's arrival in the slot.
                            timer = DateTime.Now;
                            subState = SubStates.WaitAtSpecialCardSlot;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("ThievesGuild").Play(.5f, 0f, 0f);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-WaitForSpecialCardAnimation: " + e.ToString());
                    }
                    break;
                case SubStates.WaitAtSpecialCardSlot:
                    try
                    {
                        // An AI skips choosing a hand and goes straight to choosing a card.
                        if (player.Type == PlayerType.AI)
                        {
                            subState = SubStates.SelectCardInHand;
                        }
                        else
                        {
                            timer = DateTime.Now;
                            subState = SubStates.SelectHand;
                        }
                        ((MainGame)Game.GameScreen).PauseInput = false;
                        ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-WaitAtSpecialCardSlot: " + e.ToString());
                    }
                    break;
                case SubStates.SelectHand:
                    try
                    {
                        // Warns the local player after 5 s without a choice.
                        if (timer.AddMilliseconds(5000) < DateTime.Now)
                        {
                            if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                            {
                                ((MainGame)Game.GameScreen).WarnSelectHand = true;
                                if(((MainGame)Game.GameScreen).Multiplayer)
                                {
                                    // The multiplayer auto-pick after 10 s runs only if another
                                    // player holds cards. It redraws random indices until it lands
                                    // on a player who isn't current and has a non-empty hand. It
                                    // then clicks that hand's first card for the current player
                                    // and restarts the timer.
                                    if(timer.AddMilliseconds(10000) < DateTime.Now && ((MainGame)Game.GameScreen).Players.Any(p => p.ID != ((MainGame)Game.GameScreen).CurrentPlayer.ID && p.handReference.Cards.Count > 0))
                                    {
                                        int num = player.rand.Next(0, ((MainGame)Game.GameScreen).Players.Count);
                                        while (((MainGame)Game.GameScreen).Players[num].ID == ((MainGame)Game.GameScreen).CurrentPlayer.ID
                                            || ((MainGame)Game.GameScreen).Players[num].handReference.Cards.Count == 0)
                                        {
                                            num = player.rand.Next(0, ((MainGame)Game.GameScreen).Players.Count);
                                        }
                                        SelectedPlayerToTakeFrom = ((MainGame)Game.GameScreen).Players[num];
                                        SelectedPlayerToTakeFrom.handReference.getAllCardsAsList()[0].Selected = true;
                                        SelectedPlayerToTakeFrom.handReference.getAllCardsAsList()[0].OnClick(Game,
                                            ((MainGame)Game.GameScreen).CurrentPlayer.ID,
                                            ((MainGame)Game.GameScreen).Players[num].handReference.getAllCardsAsList()[0]);
                                        timer = DateTime.Now;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-SelectHand: " + e.ToString());
                    }
                    break;
                case SubStates.SelectCardInHand:
                    try
                    {
                        ((MainGame)Game.GameScreen).PauseInput = false;
                        ((MainGame)Game.GameScreen).WarnSelectHand = false;
                        // The AI's choice is paced through aiState like its turn moves.
                        if (player.Type == PlayerType.AI)
                        {
                            switch (aiState)
                            {

                                case AIState.Start:
                                    timer = DateTime.Now;
                                    aiState = AIState.Waiting;
                                    break;
                                case AIState.Waiting:
                                    if (timer.AddMilliseconds(1000) < DateTime.Now)
                                    {
                                        aiState = AIState.Playing;
                                    }
                                    break;
                                case AIState.Playing:
                                    player.AIUpdate(Game);
                                    aiState = AIState.Start;
                                    break;
                            }
                        }
                        if (timer.AddMilliseconds(5000) < DateTime.Now)
                        {
                            if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                            {
                                try
                                {
                                    ((MainGame)Game.GameScreen).WarnSelectCardFromHand = true;
                                    if (((MainGame)Game.GameScreen).Multiplayer)
                                    {
                                        // After 10 s a random card in SelectedPlayerToTakeFrom's
                                        // hand is selected and clicked for the local player.
                                        if (timer.AddMilliseconds(10000) < DateTime.Now)
                                        {
                                            int num = player.rand.Next(0, SelectedPlayerToTakeFrom.handReference.getAllCardsAsList().Count);
                                            SelectedPlayerToTakeFrom.handReference.getAllCardsAsList()[num].Selected = true;
                                            SelectedPlayerToTakeFrom.handReference.getAllCardsAsList()[num].OnClick(Game,
                                               ((MainGame)Game.GameScreen).CurrentPlayer.ID,
                                               SelectedPlayerToTakeFrom.handReference.getAllCardsAsList()[0]);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    throw new Exception("7/1/2017 Error while selecting card from a hand: " + e.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-SelectCardInHand: " + e.ToString());
                    }
                    break;
                case SubStates.WaitForAnimaition:
                    try
                    {
                        ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                        ((MainGame)Game.GameScreen).PauseInput = true;
                        bool cardsMoving = false;
                        ((MainGame)Game.GameScreen).WarnSelectCardFromHand = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            subState = SubStates.CompleteStep;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-WaitForAnimaition: " + e.ToString());
                    }
                    break;
                case SubStates.CompleteStep:
                    try
                    {
                        // Unlocks what ProcessSpecialCards locked for the local player.
                        if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                        {
                            GroupedPile cp = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                            ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = true;
                            cp.Clickable = true;
                        }
                        // Removes the card at index 1 of the slot and keeps index 0, which
                        // processOrcOutpost's CompleteStep puts back on the prop board. With
                        // PropPulls at 1, OrcOutpost waits for its second pull; otherwise subState
                        // stays CompleteStep and OrcOutpost finishes there.
                        if (orcOutpost)
                        {
                            if (PropPulls == 1)
                            {
                                subState = SubStates.WaitForPlayerToPullFromProp;
                            }
                            ((MainGame)Game.GameScreen).GamesState = GameStates.OrcOutpost;
                            ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").RemoveCards
                                (((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").getAllCardsAsList()[1], false);
                        }
                        else
                        {
                            ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                            ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("7/1/2017 Error in ThievesGuild-CompleteStep: " + e.ToString());
                    }
                    break;
            }
        }
        /// <summary>
        /// The points were already added in ProcessSpecialCards. Here the GoblinBankScreen opens
        /// with its sound when the card lands and stays for specialCardDelay (2 s). Then the score
        /// sound plays, the slot is cleared and the turn ends.
        /// </summary>
        public void processGoblinBank()
        {
            switch (subState)
            {
                case SubStates.WaitForSpecialCardAnimation:
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            CardsToWaitFor.Clear();
                            subState = SubStates.WaitAtSpecialCardSlot;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("GoblinBank").Play();
                            }
                            timer = DateTime.Now;
                            ((MainGame)Game.GameScreen).Screens.AddScreen(new GoblinBankScreen("GoblinBankScreen", Game), false);
                        }
                        break;
                    }
                case SubStates.WaitAtSpecialCardSlot:
                    if (timer.AddMilliseconds(specialCardDelay) < DateTime.Now)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;
                case SubStates.CompleteStep:
                    if (Game.PlaySounds)
                    {
                        Game.Renderer.ReturnCache().Sound("Score").Play(.03f, -.35f, 0f);
                    }
                    CardsToWaitFor.Clear();
                    ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                    break;
            }
        }
        /// <summary>
        /// OrcOutpost lets the player pull two cards from the prop board into the hand. After
        /// landing it waits in WaitForPlayerToPullFromProp, where an AI pulls once a second. In
        /// MoveCardFromPropToHand each selected prop card flies to the hand and PropPulls is
        /// counted. After the first pull it goes back to waiting; after the second, CompleteStep
        /// ends the effect.
        /// </summary>
        public void processOrcOutpost(Player player)
        {
            switch (subState)
            {
                case SubStates.WaitForSpecialCardAnimation:
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            CardsToWaitFor.Clear();
                            subState = SubStates.WaitAtSpecialCardSlot;
                            timer = DateTime.Now;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("OrcOutpost").Play();
                            }
                        }
                        break;
                    }
                // No pause here: network processing and input come back on as the wait for a pull
                // begins.
                case SubStates.WaitAtSpecialCardSlot:
                    subState = SubStates.WaitForPlayerToPullFromProp;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).PauseInput = false;
                    break;
                case SubStates.WaitForPlayerToPullFromProp:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).PauseInput = false;

                    if (player.Type == PlayerType.AI)
                    {
                        switch (aiState)
                        {

                            case AIState.Start:
                                timer = DateTime.Now;
                                aiState = AIState.Waiting;
                                break;
                            case AIState.Waiting:
                                if (timer.AddMilliseconds(1000) < DateTime.Now)
                                {
                                    aiState = AIState.Playing;
                                }
                                break;
                            case AIState.Playing:
                                player.pullFromPropBoard(Game);
                                aiState = AIState.Start;
                                break;
                        }
                    }
                    break;
                case SubStates.MoveCardFromPropToHand:
                    foreach (Card card1 in ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList())
                    {
                        if (card1.Selected)
                        {
                            if (player.handReference.Cards.ContainsKey(card1.Name))
                            {
                                card1.Destination = player.handReference.Cards[card1.Name][0].Position;
                            }
                            else
                            {
                                card1.Destination = player.handReference.Position;
                            }
                            Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card1.Position, card1.Destination));
                            Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                            card1.Velocity = Velocity;
                            card1.PlayerRef = player;
                            card1.Table = ((MainGame)this.Game.GameScreen).Table;

                            card1.CardAnimationState = Card.AnimationState.PropToHand;
                            CardsToWaitFor.Add(card1);
                            PropPulls++;
                        }
                    }
                    this.subState = SubStates.WaitForAnimaition;
                    break;
                case SubStates.WaitForAnimaition:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    ((MainGame)Game.GameScreen).PauseInput = true;
                    bool cardsMoving1 = false;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving1 = true;
                            break;
                        }
                    }
                    // More than one pull means both pulls are done.
                    if(PropPulls > 1)
                    {
                        SpecialComplete = true;
                    }
                    if (!cardsMoving1 && SpecialComplete)
                    {
                        SpecialComplete = false;
                        this.subState = SubStates.CompleteStep;
                    }
                    else if (!cardsMoving1)
                    {
                        CardsToWaitFor.Clear();
                        this.subState = SubStates.WaitForPlayerToPullFromProp;

                    }
                    break;
                case SubStates.CompleteStep:
                    CardsToWaitFor.Clear();
                    if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                    {
                        ((MainGame)Game.GameScreen).CurrentPlayer.handReference.Clickable = true;
                    }
                    // PropPulls goes back to zero, the first card in the special slot returns to
                    // the prop board, and the turn ends.
                    PropPulls = 0;
                    ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").AddCard(((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").getAllCardsAsList()[0]);
                    ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                    break;
            }
        }
        /// <summary>
        /// OgreTent lets the player take a prop card straight to scoring. After landing it waits
        /// for the choice, an AI using pullScorableFromPropBoard. MoveCardFromPropToScore then
        /// sends the selected prop card, plus the hand and scrap cards marked Selected, to the
        /// centre and scores them with ScoreAction. It goes to Scoring when points were made.
        /// </summary>
        public void processOgreTent(Player player)
        {
            switch (subState)
            {
                case SubStates.WaitForSpecialCardAnimation:
                    try
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {

                            CardsToWaitFor.Clear();
                            subState = SubStates.WaitAtSpecialCardSlot;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("OgreTent").Play();
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-WaitForSpecialCardAnimation: " + e.ToString());
                    }
                    break;
                case SubStates.WaitAtSpecialCardSlot:
                    try
                    {
                        subState = SubStates.WaitForPlayerToPullFromProp;
                        ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                        ((MainGame)Game.GameScreen).PauseInput = false;
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-WaitAtSpecialCardSlot: " + e.ToString());
                    }
                    break;
                case SubStates.WaitForPlayerToPullFromProp:
                    try
                    {
                        if (player.Type == PlayerType.AI)
                        {
                            switch (aiState)
                            {

                                case AIState.Start:
                                    timer = DateTime.Now;
                                    aiState = AIState.Waiting;
                                    break;
                                case AIState.Waiting:
                                    if (timer.AddMilliseconds(1000) < DateTime.Now)
                                    {
                                        aiState = AIState.Playing;
                                    }
                                    break;
                                case AIState.Playing:
                                    player.pullScorableFromPropBoard(Game);
                                    aiState = AIState.Start;
                                    break;
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-WaitForPlayerToPullFromProp: " + e.ToString());
                    }
                    break;

                case SubStates.MoveCardFromPropToScore:
                    try
                    {
                        OrderedPile propBoard = (OrderedPile)((MainGame)Game.GameScreen).Table.GetPile("PropBoard");
                        ScrapPile score = (ScrapPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap");
                        Card targetedCard = null;
                        List<Card> cards = propBoard.getAllCardsAsList();
                        List<Card> scoringCards = new List<Card>();
                        
                        foreach (Card card1 in cards)
                        {
                            if (card1.Selected)
                            {
                                card1.Destination = new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2);
                                Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card1.Position, card1.Destination));
                                Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                card1.Velocity = Velocity;
                                card1.PlayerRef = player;
                                card1.Table = ((MainGame)this.Game.GameScreen).Table;
                                card1.FrontFacing = true;
                                card1.Rotation = 0;
                                card1.CardAnimationState = Card.AnimationState.ToCenter;
                                targetedCard = card1;
                                CardsToWaitFor.Add(card1);
                                LastScoredCardName = card1.Name;
                                scoringCards.Add(card1);
                            }
                        }
                        // SelectAllOthers runs on the hand and on the scrap pile only when they
                        // hold a group with the pulled card's name.
                        if (player.handReference.Cards.ContainsKey(targetedCard.Name))
                        {
                            player.handReference.SelectAllOthers(targetedCard);
                        }
                        if (score.Cards.ContainsKey(targetedCard.Name))
                        {
                            score.SelectAllOthers(targetedCard);
                        }
                        //Add cards to CardsToWaitFor
                        foreach (Card card1 in player.handReference.getAllCardsAsList())
                        {
                            if (card1.Selected)
                            {
                                card1.Destination = new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2);
                                Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card1.Position, card1.Destination));
                                Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                card1.Velocity = Velocity;
                                card1.PlayerRef = player;
                                card1.Table = ((MainGame)this.Game.GameScreen).Table;
                                card1.CardAnimationState = Card.AnimationState.ToCenter;
                                CardsToWaitFor.Add(card1);
                                scoringCards.Add(card1);
                            }
                        }
                        foreach (Card card1 in score.getAllCardsAsList())
                        {
                            if (card1.Selected)
                            {
                                card1.Destination = new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2);
                                Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card1.Position, card1.Destination));
                                Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                                card1.Velocity = Velocity;
                                card1.PlayerRef = player;
                                card1.Table = ((MainGame)this.Game.GameScreen).Table;
                                card1.CardAnimationState = Card.AnimationState.ToCenter;
                                CardsToWaitFor.Add(card1);
                            }

                        }
                        // Expects the scrap pile to hold a group of the pulled card's name. Points
                        // = Value x (prop card plus selected hand cards) x scrap group size; Value
                        // 2 with one matching hand card and three scrap cards gives 2 x 2 x 3 =
                        // 12.
                        List<Card> scrapCards = score.Cards[targetedCard.Name];
                        LastPointsScored = ScoreAction(scoringCards, scrapCards);
                        player.Score += LastPointsScored;
                        LastPlayerScored = player.ID;
                        subState = SubStates.WaitForAnimaition;
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-MoveCardFromPropToScore: " + e.ToString());
                    }
                    break;
                case SubStates.WaitForAnimaition:
                    try
                    {
                        ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                        ((MainGame)Game.GameScreen).PauseInput = true;
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            subState = SubStates.CompleteStep;
                        }
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-WaitForAnimaition: " + e.ToString());
                    }
                    break;
                case SubStates.CompleteStep:
                    try
                    {
                        if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                        {
                            ((MainGame)Game.GameScreen).CurrentPlayer.handReference.Clickable = true;
                        }
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                        // Scoring resets subState for processScoring; with no points the turn
                        // simply ends.
                        if (LastPointsScored > 0)
                        {
                            this.subState = SubStates.SetCardAnimation;
                            ((MainGame)Game.GameScreen).GamesState = GameStates.Scoring;
                        }
                        else
                        {
                            ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                        }
                    }
                    catch(Exception e)
                    {
                        throw new Exception("Error in the OgreTent-CompleteStep: " + e.ToString());
                    }
                    break;
            }
        }

        public void processTrollBridge_EndGame()
        {
            processTrollBridgeWorker(true);
        }
        public void processTrollBridge()
        {
            processTrollBridgeWorker(false);
        }
        /// <summary>
        /// Steals half of the last score, rounded down, for InterruptingPlayer from the player who
        /// scored it. The TrollBridge card flies to the slot and the TrollBridgeScreen shows for 2
        /// s. Play then returns to PlayerTurn, or to LastCardPlays when EndGame is set.
        /// </summary>
        public void processTrollBridgeWorker(bool EndGame)
        {
            switch (subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    // Rounds the half down: 7 becomes 6, so 3 are stolen; 8 gives 4.
                    if(LastPointsScored % 2 == 1)
                    {
                        LastPointsScored -= 1;
                    }
                    ScoreStolen = LastPointsScored / 2;
                    LastPointsScored = 0;
                    // With no AI interrupter set, the local player is the one playing TrollBridge.
                    if(InterruptingPlayer == null)
                    {
                        InterruptingPlayer = ((MainGame)Game.GameScreen).LocalPlayer;
                    }
                    InterruptingPlayer.Score += ScoreStolen;

                    foreach(Player p in ((MainGame)Game.GameScreen).Players)
                    {
                        if(p.ID == LastPlayerScored)
                        {
                            p.Score -= ScoreStolen;
                            break;
                        }
                    }
                    SpecialCard specialCard = (SpecialCard)((MainGame)Game.GameScreen).Table.GetPile("SpecialCard");
                    // The first TrollBridge card in the interrupter's hand group; the interrupter
                    // must hold one.
                    Card card = InterruptingPlayer.handReference.Cards["TrollBridge"][0];
                    Matrix rotation3 = Matrix.CreateRotationZ(VectorMath.AngleBetweenTwoVectors(card.Position, specialCard.Position));
                    Vector2 Velocity = Vector2.Transform(new Vector2(-550, 0), rotation3);
                    card.Velocity = Velocity;
                    card.Destination = specialCard.Position;
                    card.Table = ((MainGame)this.Game.GameScreen).Table;
                    card.FrontFacing = true;
                    card.Rotation = 0;

                    card.CardAnimationState = Card.AnimationState.SpecialCardPlayed;
                    CardsToWaitFor.Add(card);
                    this.subState = SubStates.WaitForAnimaition;
                    break;
                case SubStates.WaitForAnimaition:

                    bool cardsMoving = false;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }
                    if (!cardsMoving)
                    {
                        subState = SubStates.WaitAtSpecialCardSlot;
                        timer = DateTime.Now;
                        if (Game.PlaySounds)
                        {
                            Game.Renderer.ReturnCache().Sound("TrollBridge").Play();
                        }
                        ((MainGame)Game.GameScreen).Screens.AddScreen(new TrollBridgeScreen("TrollBridgeScreen",
                            Game, ScoreStolen), false);
                    }
                    break;
                case SubStates.WaitAtSpecialCardSlot:
                    if (timer.AddMilliseconds(specialCardDelay) < DateTime.Now)
                    {
                        subState = SubStates.CompleteStep;
                    }
                    break;
                // TrollBridgeInPlay is cleared here so a later score can be interrupted again.
                case SubStates.CompleteStep:
                    this.subState = SubStates.SetCardAnimation;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    this.TrollBridgeInPlay = false;
                    if(EndGame)
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.LastCardPlays;
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.PlayerTurn;
                    }
                    ((MainGame)Game.GameScreen).PauseInput = false;
                    break;
            }
        }




        public void processGnomishSteamworks(Player player)
        {
            processGnomishSteamworksWorker(false);
        }
        public void processGnomishSteamworks_OrcOutpost(Player player)
        {
            processGnomishSteamworksWorker(true);
        }
        /// <summary>
        /// GnomishSteamworks has the player take a card from the scrap pile. The scrap pile becomes
        /// clickable for the local player once the card lands. In WaitForScrapCardPlayed an AI
        /// calls AIUpdate every frame, without the one-second pacing. When the WaitForAnimaition
        /// step ends, the first card in CardsToWaitFor is removed from the scrap pile.
        /// </summary>
        public void processGnomishSteamworksWorker(bool orcOutpost)
        {
            // The scrap pile is fetched on each call and cast to GroupedPile for its Clickable and
            // RemoveCards use below.
            GroupedPile discardPile = (GroupedPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap");
            switch (subState)
            {
                case SubStates.SetCardAnimation:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    break;
                case SubStates.WaitForSpecialCardAnimation:
                    bool cardsMoving = false;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving = true;
                            break;
                        }
                    }
                    if (!cardsMoving)
                    {
                        if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                        {
                            discardPile.Clickable = true;
                        }
                        CardsToWaitFor.Clear();
                        this.subState = SubStates.WaitAtSpecialCardSlot;
                        timer = DateTime.Now;
                        if (Game.PlaySounds)
                        {
                            Game.Renderer.ReturnCache().Sound("GnomishSteamworks").Play();
                        }
                    }
                    break;
                case SubStates.WaitAtSpecialCardSlot:
                    this.subState = SubStates.WaitForScrapCardPlayed;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).PauseInput = false;
                    break;
                case SubStates.WaitForScrapCardPlayed:
                    if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.AI)
                    {
                        ((MainGame)Game.GameScreen).CurrentPlayer.AIUpdate(Game);
                    }
                    break;
                case SubStates.WaitForAnimaition:
                    bool cardsMoving1 = false;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    ((MainGame)Game.GameScreen).PauseInput = true;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving1 = true;
                            break;
                        }
                    }
                    if (!cardsMoving1)
                    {
                        // Uses CardsToWaitFor[0], so the card taken must be the first entry placed
                        // in the list.
                        discardPile.RemoveCards(CardsToWaitFor[0], true);
                        this.subState = SubStates.CompleteStep;
                        CardsToWaitFor.Clear();
                    }

                    break;
                case SubStates.CompleteStep:
                    if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                    {
                        discardPile.Clickable = false;
                        GroupedPile cp = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = true;
                        cp.Clickable = true;
                    }
                    // Same resume rule as the other OrcOutpost-chained specials: drop slot index
                    // 1, and wait for the second pull only if PropPulls is 1.
                    if (orcOutpost)
                    {
                        if(PropPulls == 1)
                        {
                            subState = SubStates.WaitForPlayerToPullFromProp;
                        }
                        ((MainGame)Game.GameScreen).GamesState = GameStates.OrcOutpost;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").RemoveCards
                                (((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").getAllCardsAsList()[1], false);
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    }

                    break;
            }
        }
        public void processFairyHouse(Player player)
        {
            processFairyHouseWorker(player, false);
        }
        public void processFairyHouse_OrcOutpost(Player player)
        {
            processFairyHouseWorker(player, true);
        }
        /// <summary>
        /// FairyHouse makes each other player discard one card. BuildPlayerList snapshots their
        /// hand sizes. WaitForOtherPlayers then handles at most one player per frame who still has
        /// the same non-empty hand size. The local player goes to the Discarding state, an AI
        /// discards at random, and for a remote player the loop waits until that hand shrinks.
        /// </summary>
        private void processFairyHouseWorker(Player player, bool orcOutpost)
        {
            switch (subState)
            {
                case SubStates.WaitForSpecialCardAnimation:
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            this.subState = SubStates.WaitAtSpecialCardSlot;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("FairyHouse").Play();
                            }
                            timer = DateTime.Now;
                        }
                        break;
                    }
                case SubStates.WaitAtSpecialCardSlot:

                    // No pause at the slot; the player list is built next frame.
                    subState = SubStates.BuildPlayerList;

                    break;
                case SubStates.BuildPlayerList:
                    foreach (Player p in ((MainGame)Game.GameScreen).Players)
                    {
                        if (p.ID != player.ID)
                        {
                            // Dictionary.Add throws on a repeated key, so CompleteStep's Clear
                            // must run before the next FairyHouse builds the map again.
                            PlayerToCardCount.Add(p.ID, p.handReference.getAllCardsAsList().Count);
                        }
                    }
                    subState = SubStates.WaitForOtherPlayers;
                    break;

                case SubStates.WaitForOtherPlayers:
                    bool allDiscarded = true;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    foreach (Player p in ((MainGame)Game.GameScreen).Players)
                    {
                        if (p.ID != player.ID)
                        {
                            // Players whose hand is empty are skipped, since they have nothing to
                            // discard.
                            if (PlayerToCardCount[p.ID] == p.handReference.getAllCardsAsList().Count
                                && p.handReference.getAllCardsAsList().Count != 0)
                            {
                                if (((MainGame)Game.GameScreen).LocalPlayer.ID == p.ID)
                                {
                                    // timer starts the 5 s and 10 s limits that WaitingOnDiscard
                                    // checks; ProcessDiscardingWorker later brings control back
                                    // here.
                                    timer = DateTime.Now;
                                    if (orcOutpost)
                                    {
                                        ((MainGame)Game.GameScreen).GamesState = GameStates.Discarding_OrcOutpost;
                                    }
                                    else
                                    {
                                        ((MainGame)Game.GameScreen).GamesState = GameStates.Discarding;
                                    }
                                }
                                if (p.Type == PlayerType.AI)
                                {
                                    Card discard = p.handReference.getAllCardsAsList()[p.rand.Next(0, p.handReference.getAllCardsAsList().Count)];
                                    p.handReference.RemoveCards(discard, false);
                                }
                                allDiscarded = false;
                                break;
                            }
                        }
                    }
                    // Everyone has discarded or had nothing to discard, so input is paused and the
                    // effect completes.
                    if (allDiscarded)
                    {
                        subState = SubStates.CompleteStep;
                        ((MainGame)Game.GameScreen).PauseInput = true;
                    }
                    break;

                case SubStates.CompleteStep:
                    PlayerToCardCount.Clear();
                    if (orcOutpost)
                    {
                        if (PropPulls == 1)
                        {
                            subState = SubStates.WaitForPlayerToPullFromProp;
                        }
                        ((MainGame)Game.GameScreen).GamesState = GameStates.OrcOutpost;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").RemoveCards
                                (((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").getAllCardsAsList()[1], false);
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    }
                    break;
            }
        }
        public void processAirship(Player player)
        {
            processAirshipWorker(false);
        }
        public void processAirship_OrcOutpost(Player player)
        {
            processAirshipWorker(true);
        }
        /// <summary>
        /// Airship has the player take a card from the scrap pile. The scrap pile becomes clickable
        /// for the local player once the card lands, and an AI calls AIUpdate every frame while the
        /// pick is awaited. At the end, scrap selections are cleared and the lock from
        /// ProcessSpecialCards is undone.
        /// </summary>
        private void processAirshipWorker(bool orcOutpost)
        {
            switch (subState)
            {
                case SubStates.WaitForSpecialCardAnimation:
                    {
                        bool cardsMoving = false;
                        foreach (Card card1 in CardsToWaitFor)
                        {
                            if (card1.CardAnimationState != Card.AnimationState.None)
                            {
                                cardsMoving = true;
                                break;
                            }
                        }
                        if (!cardsMoving)
                        {
                            if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                            {
                                ((MainGame)Game.GameScreen).Table.GetPile("Scrap").Clickable = true;
                            }
                            this.subState = SubStates.WaitAtSpecialCardSlot;
                            if (Game.PlaySounds)
                            {
                                Game.Renderer.ReturnCache().Sound("Airship").Play();
                            }
                        }
                        break;
                    }
                case SubStates.WaitAtSpecialCardSlot:
                    this.subState = SubStates.WaitForScrapCardPlayed;
                    ((MainGame)Game.GameScreen).CanProcessPhoton = true;
                    ((MainGame)Game.GameScreen).PauseInput = false;
                    break;
                case SubStates.WaitForScrapCardPlayed:
                    if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.AI)
                    {
                        ((MainGame)Game.GameScreen).CurrentPlayer.AIUpdate(Game);
                    }
                    break;
                case SubStates.WaitForAnimaition:
                    ((MainGame)Game.GameScreen).CanProcessPhoton = false;
                    ((MainGame)Game.GameScreen).PauseInput = true;
                    bool cardsMoving1 = false;
                    foreach (Card card1 in CardsToWaitFor)
                    {
                        if (card1.CardAnimationState != Card.AnimationState.None)
                        {
                            cardsMoving1 = true;
                            break;
                        }
                    }
                    if (!cardsMoving1)
                    {
                        this.subState = SubStates.CompleteStep;
                    }

                    break;
                case SubStates.CompleteStep:
                    GroupedPile discardPile = (GroupedPile)((MainGame)Game.GameScreen).Table.GetPile("Scrap");
                    if (((MainGame)Game.GameScreen).CurrentPlayer.Type == PlayerType.Local)
                    {
                        discardPile.Clickable = false;
                        GroupedPile cp = ((MainGame)Game.GameScreen).CurrentPlayer.handReference;
                        ((MainGame)Game.GameScreen).Table.GetPile("PropBoard").Clickable = true;
                        cp.Clickable = true;
                    }
                    // Clears scrap selections so a later pick doesn't see this one.
                    discardPile.ClearSelected();
                    if (orcOutpost)
                    {
                        if (PropPulls == 1)
                        {
                            subState = SubStates.WaitForPlayerToPullFromProp;
                        }
                        ((MainGame)Game.GameScreen).GamesState = GameStates.OrcOutpost;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").RemoveCards
                                (((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").getAllCardsAsList()[1], false);
                    }
                    else
                    {
                        ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;
                        ((MainGame)Game.GameScreen).Table.GetPile("SpecialCard").ClearPile();
                    }
                    break;
            }
        }




        /// <summary>
        /// Shows the Lobby, resets its text, starts connecting and moves to the waiting state.
        /// </summary>
        public void ProcessPhotonConnection()
        {
            Game.Screens.AddScreen(new Lobby("Lobby", Game), true);
            ((MainGame)Game.GameScreen).MultiplayerLobbyText.Clear();
            ((MainGame)Game.GameScreen).MultiplayerLobbyText.Add("Starting Multiplayer Process...");
            ((MainGame)Game.GameScreen).PhotonHandler.CallConnect();
            ((MainGame)Game.GameScreen).GamesState = GameStates.WaitingForPhotonconnection;
        }
        public void ProcessWaitingForPhotonconnection()
        {

        }

        /// <summary>
        /// Polls the network; once JoinWaitDelay (3 s) has passed since JoinStartTime without
        /// leaving this state, it switches to creating a room.
        /// </summary>
        public void ProcessJoiningRoom()
        {
            ((MainGame)Game.GameScreen).PhotonHandler.Update();
            if (JoinStartTime.AddMilliseconds(JoinWaitDelay) < DateTime.Now)
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.CreateRoom;
            }
        }
        /// <summary>
        /// Room size follows the game type: 2 by default, 3 or 4. JoinStartTime restarts when the
        /// room is requested.
        /// </summary>
        public void ProcessCreateRoom()
        {
            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }

            ((MainGame)Game.GameScreen).PhotonHandler.CreateRoom(null, maxPlayer);
            JoinStartTime = System.DateTime.Now;
        }
        public void ProcessJoinRoom()
        {
            JoinStartTime = System.DateTime.Now;
            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }
            ((MainGame)Game.GameScreen).PhotonHandler.JoinRandomRoom(maxPlayer);
        }
        /// <summary>
        /// Waits for the room to fill. When full, it adds the local player at the bottom seat with
        /// the network's local player id, records and broadcasts its PlayerDeclaration, and moves
        /// on. Until then it logs head-count changes, and 30 s after timer it leaves the room and
        /// restarts the connection.
        /// </summary>
        public void ProcessWaitForOtherPlayers()
        {
            ((MainGame)Game.GameScreen).PhotonHandler.Update();

            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }
            if (((MainGame)Game.GameScreen).PhotonHandler.InRoom() 
                && Game.PhotonHandler.TotalPlayersInRoom() >= maxPlayer)
            {
                ((MainGame)Game.GameScreen).LocalPlayer = AddPlayer(Game.PlayerName, PlayerType.Local, new Vector2(UnrealEstateGame.ViewportWidth / 2f,
                                    UnrealEstateGame.ViewportHeight - heightOffSet), 0,
                                    ((MainGame)Game.GameScreen).PhotonHandler.LocalPlayerId());

                UnrealEstate_Android.Networking.Messages.PlayerDeclaration pd
                    = new UnrealEstate_Android.Networking.Messages.PlayerDeclaration(((MainGame)Game.GameScreen).LocalPlayer.ID,
                    Game.PlayerName, ((MainGame)Game.GameScreen).PhotonHandler.LocalPlayerId());
                ((MainGame)Game.GameScreen).PlayerDeclarations.Add(pd);
                ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.PlayerDeclaration, pd.ToMessage(), true);
                ((MainGame)Game.GameScreen).GamesState = GameStates.WaitForPlayerDeclarations;
            }
            else
            {
                if (((MainGame)Game.GameScreen).PhotonHandler.InRoom())
                {
                    if (PlayersInRoom != Game.PhotonHandler.TotalPlayersInRoom())
                    {
                        ((MainGame)Game.GameScreen).MultiplayerLobbyText.Add("Number Of Players - "
                            + Game.PhotonHandler.TotalPlayersInRoom());
                        PlayersInRoom = Game.PhotonHandler.TotalPlayersInRoom();
                    }
                }
                if (timer.AddSeconds(30) < DateTime.Now)
                {
                    PlayersInRoom = 0;
                    Game.PhotonHandler.LeaveRoom();
                    Game.Screens.RemoveScreen("Lobby");
                    ((MainGame)Game.GameScreen).GamesState = GameStates.PhotonConnection;
                }
            }
        }

        /// <summary>
        /// Once a declaration per seat has arrived, the master fixes the shared setup. It shuffles
        /// the declared players into PlayerOrder, picks GameSeed, and sends InitGame as
        /// "seed,id,id,..." before closing the room. Every client then waits for the initialize
        /// message.
        /// </summary>
        public void ProcessWaitForPlayerDeclarations()
        {
            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }
            if (((MainGame)Game.GameScreen).PlayerDeclarations.Count == maxPlayer)
            {
                if (((MainGame)Game.GameScreen).PhotonHandler.IsMaster())
                {
                    ((MainGame)Game.GameScreen).PlayerOrder = new List<Guid>();
                    List<UnrealEstate_Android.Networking.Messages.PlayerDeclaration> tmpList
                        = new List<UnrealEstate_Android.Networking.Messages.PlayerDeclaration>();

                    foreach (UnrealEstate_Android.Networking.Messages.PlayerDeclaration pd in
                        ((MainGame)Game.GameScreen).PlayerDeclarations)
                    {
                        tmpList.Add(pd);
                    }
                    Random rand = new Random();
                    // Taking random entries out one at a time gives a uniformly random order.
                    while (tmpList.Count > 0)
                    {
                        int rnd = rand.Next(0, tmpList.Count);
                        ((MainGame)Game.GameScreen).PlayerOrder.Add(tmpList[rnd].PlayerId);
                        tmpList.RemoveAt(rnd);
                    }

                    ((MainGame)Game.GameScreen).GameSeed = rand.Next();

                    string seedMessage = ((MainGame)Game.GameScreen).GameSeed.ToString();
                    string debugText = "";
                    foreach (Guid guid in ((MainGame)Game.GameScreen).PlayerOrder)
                    {
                        seedMessage = seedMessage + "," + guid.ToString();
                        debugText = debugText + "," + guid.ToString();
                    }

                    ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.InitGame, seedMessage, true);



                    ((MainGame)Game.GameScreen).PhotonHandler.CloseRoom();

                    ((MainGame)Game.GameScreen).DebugText = ((MainGame)Game.GameScreen).PhotonHandler.IsMaster().ToString()
                        + " --- Seed = " + ((MainGame)Game.GameScreen).GameSeed + " ---- " + debugText;
                }
                ((MainGame)Game.GameScreen).GamesState = GameStates.WaitingForInitializeMessage;
            }
        }
        /// <summary>
        /// Rematch version of the declaration step: the order is drawn from Players and the master
        /// marks CanInitializeGame. When the declaration count doesn't match the seat count, it
        /// returns to the main menu with a Disconnect notice and leaves the room.
        /// </summary>
        public void ProcessWaitForRematchInit()
        {
            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }

            if (((MainGame)Game.GameScreen).PlayerDeclarations.Count == maxPlayer)
            {

                if (((MainGame)Game.GameScreen).PhotonHandler.IsMaster())
                {

                    ((MainGame)Game.GameScreen).PlayerOrder = new List<Guid>();
                    List<Player> tmpList = new List<Player>();

                    foreach (Player p in ((MainGame)Game.GameScreen).Players)
                    {
                        tmpList.Add(p);
                    }
                    Random rand = new Random();
                    while (tmpList.Count > 0)
                    {
                        int rnd = rand.Next(0, tmpList.Count);
                        ((MainGame)Game.GameScreen).PlayerOrder.Add(tmpList[rnd].ID);
                        tmpList.RemoveAt(rnd);
                    }

                    ((MainGame)Game.GameScreen).GameSeed = rand.Next();

                    string seedMessage = ((MainGame)Game.GameScreen).GameSeed.ToString();
                    string debugText = "";
                    foreach (Guid guid in ((MainGame)Game.GameScreen).PlayerOrder)
                    {
                        seedMessage = seedMessage + "," + guid.ToString();
                        debugText = debugText + "," + guid.ToString();
                    }

                    ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.InitGame, seedMessage, true);



                    ((MainGame)Game.GameScreen).PhotonHandler.CloseRoom();
                    CanInitializeGame = true;
                    ((MainGame)Game.GameScreen).DebugText = ((MainGame)Game.GameScreen).PhotonHandler.IsMaster().ToString()
                        + " --- Seed = " + ((MainGame)Game.GameScreen).GameSeed + " ---- " + debugText;
                }
                ((MainGame)Game.GameScreen).GamesState = GameStates.WaitForRematchInitMessage;
            }
            else
            {
                Game.GameScreen.Screens.RemoveScreen("MainGame");
                Game.GameScreen.Screens.AddScreen(new MainMenu("MainMenu", Game), false);
                Game.GameScreen.Screens.AddScreen(new Disconnect("Disconnect", Game), false);
                if(Game.PhotonHandler.InRoom())
                {
                    Game.PhotonHandler.LeaveRoom();
                }
            }
        }

        /// <summary>
        /// The master proceeds at once; other clients proceed when CanInitializeGame is set and
        /// every declaration is in.
        /// </summary>
        public void ProcessWaitingForInitializeMessage()
        {

            if (((MainGame)Game.GameScreen).PhotonHandler.IsMaster())
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeMultiplayerGame;
            }

            byte maxPlayer = 2;
            switch (((MainGame)Game.GameScreen).GameType)
            {
                case GameType.ThreePlayer:
                    maxPlayer = 3;
                    break;
                case GameType.FourPlayer:
                    maxPlayer = 4;
                    break;
            }
            if (CanInitializeGame && ((MainGame)Game.GameScreen).PlayerDeclarations.Count == maxPlayer)
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeMultiplayerGame;
            }
        }
        /// <summary>
        /// A rematch proceeds once CanInitializeGame is set.
        /// </summary>
        public void ProcessWaitForRematchInitMessage()
        {
            if (CanInitializeGame)
            {
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeRematch;
            }
        }
        /// <summary>
        /// Rebuilds Players in the shared PlayerOrder so every client has the same turn order, then
        /// seats the others round the table starting after the local player.
        /// </summary>
        public void processInitializeMultiplayerGame()
        {
            float rotation = 1.5708f;
            List<Vector2> list = new List<Vector2>();
            list.Add(new Vector2(-100 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2f));
            list.Add(new Vector2(UnrealEstateGame.ViewportWidth / 2f, heightOffSet2));
            list.Add(new Vector2(UnrealEstateGame.ViewportWidth - widthOffset2, UnrealEstateGame.ViewportHeight / 2f));
            Guid id = ((MainGame)Game.GameScreen).LocalPlayer.ID;
            // If no players exist yet, AddPlayer creates and registers the local hand pile;
            // Players is then cleared and refilled below, reusing the LocalPlayer object.
            if (((MainGame)Game.GameScreen).Players.Count == 0)
            {
                AddPlayer(((MainGame)Game.GameScreen).LocalPlayer.Name, PlayerType.Local, new Vector2(UnrealEstateGame.ViewportWidth / 2f,
                        UnrealEstateGame.ViewportHeight - heightOffSet), 0,
                        ((MainGame)Game.GameScreen).PhotonHandler.LocalPlayerId(), id);
            }
            ((MainGame)Game.GameScreen).Players.Clear();

            foreach (Guid player in ((MainGame)Game.GameScreen).PlayerOrder)
            {
                if (player == id)
                {
                    ((MainGame)Game.GameScreen).Players.Add(((MainGame)Game.GameScreen).LocalPlayer);
                }
                else
                {
                    foreach (UnrealEstate_Android.Networking.Messages.PlayerDeclaration pd in ((MainGame)Game.GameScreen).PlayerDeclarations)
                    {
                        if (pd.PlayerId == player)
                        {
                            // Each remote player starts at the left seat, and the loop below moves
                            // it to its real seat.
                            AddPlayer(pd.UserName, PlayerType.Remote, list[0], rotation, pd.PhotonId, pd.PlayerId);
                        }
                    }

                }
            }
            // Seating trace, four players with the local one at index 2: index 3 goes left at
            // 1.5708, index 0 top at about 3.1416, and index 1 right at about 4.7124. With two
            // players the extra quarter turn and the dropped left seat put the opponent at the
            // top.
            int localPlayerIndex = ((MainGame)Game.GameScreen).Players.IndexOf(((MainGame)Game.GameScreen).LocalPlayer);
            int tmpCounter = localPlayerIndex + 1;
            if (tmpCounter >= ((MainGame)Game.GameScreen).Players.Count)
            {
                tmpCounter = 0;
            }
            while (tmpCounter != localPlayerIndex)
            {
                if (((MainGame)Game.GameScreen).GameType == GameType.TwoPlayer)
                {
                    rotation += 1.5708f;
                    list.RemoveAt(0);
                }

                ((MainGame)Game.GameScreen).Players[tmpCounter].handReference.Rotation = rotation;
                ((MainGame)Game.GameScreen).Players[tmpCounter].handReference.Position = list[0];
                rotation += 1.5708f;
                list.RemoveAt(0);
                tmpCounter++;
                if (tmpCounter >= ((MainGame)Game.GameScreen).Players.Count)
                {
                    tmpCounter = 0;
                }
            }

            ((MainGame)Game.GameScreen).GamesState = GameStates.StartGame;
            // The lobby closes once seating is done.
            Game.Screens.RemoveScreen("Lobby");
        }

        /// <summary>
        /// A rematch keeps the existing players and seats and goes straight to StartGame.
        /// </summary>
        public void ProcessInitRematch()
        {
            ((MainGame)Game.GameScreen).GamesState = GameStates.StartGame;
        }

        /// <summary>
        /// Creates a player, registers it in Players and PlayerIndexer, and gives it a hand pile
        /// named by its ID string, which is how GetPlayersHand finds the hand. Without an id it
        /// reuses the stored PlayerID config when present. The local hand is clickable; the others
        /// are face down and not clickable.
        /// </summary>
        private Player AddPlayer(string name, PlayerType type, Vector2 position, float rotation, int photonId, Guid? id = null)
        {
            Player player = null;

            if (id == null)
            {
                if (Game.Configs.GetValue("PlayerID") != null)
                {
                    player = new Player(name, photonId, Guid.Parse(Game.Configs.GetValue("PlayerID")), type);
                }
                else
                    player = new Player(name, photonId, type);
            }
            else
            {
                player = new Player(name, photonId, (Guid)id, type);
            }
            player.PhotonId = photonId;
            ((MainGame)Game.GameScreen).Players.Add(player);
            ((MainGame)Game.GameScreen).PlayerIndexer.AddPlayer(player);
            bool rotate = true;
            GroupedPile pile;
            if (player.Type == PlayerType.Local)
            {
                pile = new GroupedPile(player.ID.ToString(), position, rotation,
                    rotate, (int)(70 * Game.WidthMultiplier));
                pile.Clickable = true;
                pile.AreCardsClickable = true;

            }
            else
            {
                pile = new GroupedPile(player.ID.ToString(), position, rotation,
                    rotate, (int)(70 * Game.WidthMultiplier));
                pile.FrontFacing = false;
                pile.Clickable = false;
                pile.AreCardsClickable = false;
            }
            pile.DefaultScale = new Vector2(.65f * Game.WidthMultiplier, .65f * Game.HeightMultiplier);
            ((MainGame)Game.GameScreen).Table.AddPile(pile);
            player.handReference = pile;
            return player;
        }
    }
}
