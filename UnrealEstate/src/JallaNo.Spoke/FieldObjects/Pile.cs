/*
 * Defines the common behaviour of the card piles on the table. A subclass stores the cards and
 * supplies getAllCardsAsList, AddCard, RemoveCards, SelectAllOthers and ClearPile; this base lays
 * those cards out, forwards per-frame updates to them and handles a click on one of them.
 * RepositionCards derives a spacing from the card count and writes each resting card's Position
 * and StartingPosition from the pile's Position and the card's Rotation. OnClick reads and changes
 * state shared through MainGame: GamesState, the GameStateProcessor's subState and animation wait
 * list, and PauseInput. In multiplayer it also records a CardPlayed message, lists the remote
 * players whose acknowledgement is awaited and raises a network event. Piles and cards are told
 * apart by name strings such as "PropBoard", "Scrap" and "Deck", so renaming one changes which
 * branches match it.
 */
using System;
using System.Collections.Generic;
using UnrealEstate_Android.Networking.Messages;
using UnrealEstate;
using UnrealEstate.Screens;
using JallaNo.Spoke.MasterObjects;
using Microsoft.Xna.Framework;

namespace JallaNo.Spoke.FieldObjects {
    
    /// <summary>
    /// Represents a pile in Unreal Estate.  This is a base class, and different types of piles are used for different card mechanics.  
    /// </summary>
    public abstract class Pile : Entity  {

        //properties
        /// <summary>
        /// This max number of cards for the pile.  
        /// GroupedPile = -1 typically
        /// SimplePile  = -1 typically
        /// OrderedPile = 3  typically
        /// DeckPile    = -1 typically
        /// </summary>
        public int MaxCardCount { get; set; }

        /// <summary>
        /// The offset used for piles that show multiple cards.
        /// DefaultOffset  =  40
        /// </summary>
        public int CardOffset { get; set; }

        /// <summary>
        /// The default offset for how many pixels to the next card offset. 
        /// DefaultOffset = 40
        /// </summary>
        public int DefaultOffset { get; set; }

        /// <summary>
        /// Indicates if each card in this pile should react to being clicked.
        /// </summary>
        public bool AreCardsClickable { get; set; }

        /// <summary>
        /// Common cards for any pile should be 100x130ish pixel/card
        /// Special cards for 180x185ish pixels/card
        /// This property is the same for all cards in the pile.
        /// </summary>
        public Vector2 DefaultScale {get;set;}

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="position">The position of the pile.</param>
        /// <param name="frontFacing">Are the cards in this pile front facing?</param>
        /// <param name="pileName">Piles name</param>
        /// <param name="rotation">Piles rotation.</param>
        public Pile(Vector2 position, bool frontFacing, string pileName, Single rotation, int cardOffset) {
            
            Rotation = rotation;
            //Position must be set after Rotation!!!!.
            Position = position;
            // FrontFacing is the pile's own flag; RepositionCards copies it onto each card it
            // places, so it decides which way cards lie once they settle.
            FrontFacing = frontFacing;
            Name = pileName;
            CardOffset = cardOffset;
            // DefaultOffset keeps the spacing passed in, because RepositionCards later overwrites
            // CardOffset with a value scaled from DefaultOffset. For example, a pile built with 40
            // still scales from 40 after it has shrunk to 20.
            DefaultOffset = CardOffset;
        }

        //methods

        /// <summary>
        /// Used to clear the cards already selected in this pile.
        /// </summary>
        public void ClearCardsSelected() {
            // Clears only the Selected flag and leaves clickability and animation state alone; it
            // walks the list the subclass returns.
            foreach (Card card in getAllCardsAsList()) {
                card.Selected = false;
            }
        }

        /// <summary>
        /// Used to quickly reposition the cards to the correct location after 1 or more cards have been added.
        /// This changes the card's StartingPosition.  If you call this and see no result then the card's animation state is 
        /// most likely not set to Normal and so therefore the card's position can't be changed by this.
        /// </summary>
        public virtual void RepositionCards() {
            // Counts only the cards actually placed, so a card that is skipped or still animating
            // leaves no gap in the row.
            int offsetIndex = 0;

            List<Card> cards = getAllCardsAsList();

            // The prop board keeps whatever CardOffset it has, because its cards are laid left to
            // right from the pile's edge rather than centred, so count-based shrinking is not
            // applied there.
            if (Name != "PropBoard") {
                CardOffset = getCardOffset(cards.Count);
            }


            // The multiplier is read from the first card, falling back to 1 for an empty pile, and
            // is handed to getHandCenter, which computes the centre from CardOffset and the count
            // alone.
            float multiplier = 0f;
            if (cards.Count > 0) {
                multiplier = cards[0].WidthMultiplier;
            } else {
                multiplier = 1;
            }


            // The half-width of the row, worked out once for the whole list, including cards that
            // will be skipped below. With CardOffset 40 and 3 cards it is 40, so horizontal cards
            // sit at X-40, X and X+40.
            float centerOffSet = getHandCenter(cards, multiplier);
            foreach (Card card in cards) {

                // Cards belonging to the deck, the special deck and the special card slot are
                // never moved here; the test uses the card's ParentPile name, not this pile's.
                if (card.ParentPile.Name == "Deck")
                    continue;
                if (card.ParentPile.Name == "SpecialDeck")
                    continue;
                if (card.ParentPile.Name == "SpecialCard")
                    continue;

                // Prop board cards are placed only when not animating. Each is shifted right by
                // 67.5 times its width multiplier and down by 95 times its height multiplier, then
                // stepped right by CardOffset per card, so the first card's left edge is at the
                // pile's X.
                if (card.ParentPile.Name == "PropBoard" && card.CardAnimationState == Card.AnimationState.None) {
                    card.FrontFacing = this.FrontFacing;//FAIRYHOUSECHECK
                    card.Position = new Vector2(Position.X + (67.5f * card.WidthMultiplier) + CardOffset * offsetIndex, Position.Y + (95 * card.HeightMultiplier));
                    // StartingPosition is updated together with Position so that later animations
                    // start from the resting spot just set.
                    card.StartingPosition = card.Position;
                    
                    offsetIndex++;

                } else if (card.CardAnimationState == Card.AnimationState.None) {
                    // Only cards in the None animation state are placed, so a card in flight keeps
                    // its own position until its animation ends.
                    card.FrontFacing = this.FrontFacing;//FAIRYHOUSECHECK
                    // The rotation is compared exactly against three fixed values, about a
                    // quarter, half and three-quarter turn in radians. Any other rotation,
                    // including 0, falls to the horizontal layout in the last branch.
                    if (card.Rotation == 1.5708f) {

                        // Quarter-turn cards form a vertical column running downward from
                        // Position.Y minus the half-height, with a fixed X shift of 67.5 times the
                        // width multiplier.
                        card.Position = new Vector2(Position.X + (67.5f * card.WidthMultiplier), Position.Y - centerOffSet + (CardOffset * offsetIndex));

                    } else if (card.Rotation == 3.1416f) {

                        // Half-turn cards run right to left, starting at X plus the half-width, so
                        // the order mirrors the upright layout.
                        card.Position = new Vector2(Position.X + centerOffSet - (CardOffset * offsetIndex), Position.Y + (95 * card.HeightMultiplier));


                    } else if (card.Rotation == 4.7124f) {

                        // Three-quarter-turn cards run upward from Y plus the half-height, the
                        // reverse of the quarter-turn column.
                        card.Position = new Vector2(Position.X + (67.5f * card.WidthMultiplier), Position.Y + centerOffSet - (CardOffset * offsetIndex));


                    } else {
                        // For upright rows of more than five cards the spacing is reset to 80% of
                        // DefaultOffset and the centre is recomputed, replacing the 60% or 50%
                        // that getCardOffset chose. With DefaultOffset 40 and 6 cards, CardOffset
                        // becomes 32 and the centre 32*5/2 = 80, giving X offsets -80, -48, -16,
                        // 16, 48 and 80.
                        if (cards.Count > 5) {
                            int newCount = cards.Count - 1;
                            // This is recomputed for every card, but it gives the same value each
                            // time, and it stays in CardOffset after the method returns.
                            CardOffset = (int)(DefaultOffset * 0.8f);
                            centerOffSet = ((float)CardOffset * newCount) / 2f;
                        }
                        // The upright row is centred on the pile's X, and each card is dropped by
                        // 95 times its height multiplier.
                        card.Position = new Vector2(Position.X          - centerOffSet + (CardOffset * offsetIndex), Position.Y + (95 * card.HeightMultiplier));
                    }

                    // The resting spot is saved so that animations such as ShrinkToNothing or a
                    // return move have a known origin.
                    card.StartingPosition = card.Position;
                    offsetIndex++;

                
                    
                }
                

            }
        }

        /// <summary>
        /// Used to find the starting vertical or horizontal spot used for a random hand.
        /// </summary>
        /// <param name="cards"> List of cards used.</param>
        /// <param name="multiplier">The idea was to use this to help make the values less harsh</param>
        /// <returns>centerOffset</returns>
        private float getHandCenter(List<Card> cards, float multiplier) {
            // For an empty list the count becomes -1 and the result is negative (-20 for
            // CardOffset 40), but no card is then placed with it. For one card the centre is 0, so
            // that card sits on the pile's position.
            int cardCount = cards.Count - 1;
            // The centre is half the span between the first and last card. With CardOffset 32 and
            // 5 cards it is 32*4/2 = 64.
            float centerOffSet = ((float)CardOffset * cardCount) / 2f;

            return centerOffSet;
        }

        /// <summary>
        /// Used to determine how much to offset each card from each other during repositioning.  This is so the cards
        /// don't overlap.
        /// </summary>
        /// <param name="count">Number of cards that need to be offset from one another.</param>
        /// <returns>Returns the offset</returns>
        private int getCardOffset(int count) {
            // The spacing shrinks as the pile grows so the row stays about the same width. With
            // DefaultOffset 40, 1 to 3 cards give 40, 4 or 5 give 32, 6 or 7 give 24, and 8 or
            // more give 20. A count of 0 also falls to the default and gives 20; the casts
            // truncate toward zero.
            switch (count) {
                case 1:
                    return DefaultOffset;
                case 2:
                    return DefaultOffset;
                case 3:
                    return DefaultOffset;
                case 4:
                    return (int)(DefaultOffset * 0.8f);
                case 5:
                    return (int)(DefaultOffset * 0.8f);
                case 6:
                    return (int)(DefaultOffset * 0.6f);
                case 7:
                    return (int)(DefaultOffset * 0.6f);
                default:
                    return (int)(DefaultOffset * 0.5f);
            }

        }
        
        /// <summary>
        /// Update each card in the pile, this is overrididen in the subclasses to update positions of the cards
        /// based on the type of pile.
        /// </summary>
        /// <param name="gameTime">Gametime.</param>
        public override void Update(GameTime gameTime) {

            // The list is taken once before the loop, so cards added or removed by a card's own
            // Update during this frame are not visited until the next frame.
            List<Card> cards = getAllCardsAsList();

            for (int i = 0; i < cards.Count; i++) {
                cards[i].Update(gameTime);
            }

            // The base Entity update runs after the cards, so the pile's own state is updated last
            // in the frame.
            base.Update(gameTime);
        }

        /// <summary>
        /// Clears the cards in the pile that are selected.
        /// </summary>
        public void ClearSelected() {
            //get all cards in pile and call their .Selected = false;
            List<Card> cards = getAllCardsAsList();

            // Does the same as ClearCardsSelected, with an indexed loop over the list the subclass
            // returns.
            for (int i = 0; i < cards.Count; i++) {
                cards[i].Selected = false;
            }
        }



        /// <summary>
        /// Default On Click. Each of the 4 types of piles are overriding this and handling clicks differently.
        /// </summary>
        /// <param name="game">The game that gets passed in from InputHandler on detecting a click.  The
        /// MainGame static properties are referenced here.</param>
        public override void OnClick(UnrealEstateGame game, Guid entityID, Card cardClicked) {
            // Assumes the active screen is a MainGame; the cast throws an InvalidCastException
            // when it is not.
            MainGame main = (MainGame)game.GameScreen;
            
            // Input is paused before any checks. Paths that start an action leave it paused for
            // the game flow to resume, while rejected clicks set it back to false.
            main.PauseInput = true;
            
            // While a FairyHouse choice is pending, only the current player's clicks count. Any
            // other click returns here and leaves input paused.
            if (entityID != main.CurrentPlayer.ID && main.GamesState == GameStates.FairyHouse) {
                return;
            }

            // A discard is chosen by the GameStateProcessor for the local player. The card
            // actually clicked is not passed in, so the processor decides which card goes.
            if (main.GamesState == GameStates.Discarding || main.GamesState == GameStates.Discarding_OrcOutpost) {

                Card discarded;
                if (main.GamesState == GameStates.Discarding) {
                    discarded = main.GameStateProcessor.ProcessDiscarding(main.LocalPlayer);
                } else {
                    discarded = main.GameStateProcessor.ProcessDiscarding_OrcOutpost(main.LocalPlayer);
                }


                // The discard is broadcast only when the click came from the local player in a
                // multiplayer game, so remote players and AI clicks are not sent again.
                if (entityID == main.LocalPlayer.ID && main.Multiplayer) {
                    // Each broadcast below follows the same steps. It builds a CardPlayed carrying
                    // the player's ID and the card's ID, stores it under its MessageId, remembers
                    // that ID as the last one sent, lists every remote player other than the local
                    // one as owing an acknowledgement, stamps LastResend with the current time,
                    // and raises the event to the others.
                    CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, discarded.CardId);
                    main.CardPlayedMessages.Add(msg.MessageId, msg);
                    main.LastMessageIdSent = msg.MessageId;

                    //add the players to wait for
                    foreach (var aplayer in main.Players) {
                        if (main.LocalPlayer != aplayer && aplayer.Type == PlayerType.Remote) {
                            // Only Remote players are listed, so AI and local seats are not waited
                            // on for acknowledgements.
                            main.WaitingForAcksFrom.Add(aplayer.ID.ToString());
                        }
                    }
                    
                    main.LastResend = DateTime.Now;
                    main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayed, msg.ToMessage(), true);
                    main.DebugText = "Sent:  " + msg.ToMessage();
                }
                // The discard path always ends here, whatever was clicked.
                return;
            } else if (main.GamesState != GameStates.ThievesGuild &&
                          main.GamesState != GameStates.ThievesGuild_OrcOutpost &&
                          cardClicked.Name == "OgreTent" && cardClicked.ParentPile.Name != "PropBoard") {

                // An OgreTent played from a hand, outside any ThievesGuild state, needs a face-up
                // prop board. The comment on the check marks it as the fairy house condition, in
                // which prop cards are face down.
                OrderedPile propBoard = (OrderedPile)main.Table.GetPile("PropBoard");
                ScrapPile scrapPile = (ScrapPile)main.Table.GetPile("Scrap");
                if (propBoard.Cards.Count > 0 && propBoard.Cards[0].FrontFacing) {//Fairy house check

                    foreach (Card card in propBoard.getAllCardsAsList()) {
                        // The play is accepted at the first prop card whose name matches a group
                        // in the scrap pile. With no match after the loop, the click is rejected
                        // and input resumes below.
                        if (scrapPile.Cards.ContainsKey(card.Name)) {

                            // The state moves to ResolveTurn before the broadcast, and input stays
                            // paused on both return paths here.
                            main.GamesState = GameStates.ResolveTurn;
                            if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                                CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                                main.CardPlayedMessages.Add(msg.MessageId, msg);
                                main.LastMessageIdSent = msg.MessageId;

                                //add the players to wait for
                                foreach (var player in main.Players) {
                                    if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                        main.WaitingForAcksFrom.Add(player.ID.ToString());
                                    }
                                }

                                main.LastResend = DateTime.Now;
                                // Here the event is CardHasBeenPlayedFromScrap rather than an
                                // OgreTent-specific one. Only the OgreTent state branch further
                                // down sends CardHasBeenPlayedOgreTent.
                                main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedFromScrap, msg.ToMessage(), true);
                                main.DebugText = "Sent:  " + msg.ToMessage();


                                return;
                            }
                            return;
                        }
                    }
                    main.PauseInput = false;

                } else {
                    main.PauseInput = false;
                }
                return;

            } else if (main.GamesState != GameStates.ThievesGuild &&
                          main.GamesState != GameStates.ThievesGuild_OrcOutpost &&
                          cardClicked.Name == "OrcOutpost" && cardClicked.ParentPile.Name != "PropBoard") {

                // An OrcOutpost played from a hand needs at least two cards on the prop board;
                // otherwise the click is rejected and input resumes.
                OrderedPile propBoard = (OrderedPile)main.Table.GetPile("PropBoard");
                if (propBoard.Cards.Count >= 2) {
                    if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                        CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                        main.CardPlayedMessages.Add(msg.MessageId, msg);
                        main.LastMessageIdSent = msg.MessageId;

                        //add the players to wait for
                        foreach (var player in main.Players) {
                            if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                main.WaitingForAcksFrom.Add(player.ID.ToString());
                            }
                        }

                        main.LastResend = DateTime.Now;
                        main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedFromScrap, msg.ToMessage(), true);
                        main.DebugText = "Sent:  " + msg.ToMessage();


                    }

                    // The turn moves to ResolveTurn whether or not a message was sent, so
                    // single-player and AI turns take the same path.
                    main.GamesState = GameStates.ResolveTurn;
                } else {
                    main.PauseInput = false;
                }
                return;


            } else if (main.GamesState == GameStates.OgreTent) {

                // In the OgreTent state the clicked card counts only when the scrap pile holds a
                // group with the same name. A card with no match just resumes input.
                ScrapPile scrapPile = (ScrapPile)main.Table.GetPile("Scrap");

                // Only the subState changes here; GamesState stays OgreTent and the processor
                // performs the move from the prop board to the score.
                if (scrapPile.Cards.ContainsKey(cardClicked.Name)) {
                    //First queue up the subState MoveCardFromPropToScore
                    main.GameStateProcessor.subState = SubStates.MoveCardFromPropToScore;


                    if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                        CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                        main.CardPlayedMessages.Add(msg.MessageId, msg);
                        main.LastMessageIdSent = msg.MessageId;

                        //add the players to wait for
                        foreach (var player in main.Players) {
                            if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                main.WaitingForAcksFrom.Add(player.ID.ToString());
                            }
                        }

                        main.LastResend = DateTime.Now;
                        main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedOgreTent, msg.ToMessage(), true);
                        main.DebugText = "Sent:  " + msg.ToMessage();


                    }


                } else {
                    main.PauseInput = false;
                }
                return;



            } else if (main.GamesState != GameStates.ThievesGuild &&
                          main.GamesState != GameStates.ThievesGuild_OrcOutpost &&
                          cardClicked.ParentPile.Name == "Scrap") {

                // Clicks on scrap cards are handled only for GnomishSteamworks and Airship and
                // their OrcOutpost variants. Any other state reaching this switch throws.
                switch (main.GamesState) {

                    //Gnomish is special since both cards with the same name are selected. Send a message with the starting card placed,
                    //then do the logic within the gameState(not placeCardInProp).
                    case GameStates.GnomishSteamworks:
                    case GameStates.GnomishSteamworks_OrcOutpost: {
                        // Every scrap card sharing the clicked card's name shrinks away and is
                        // waited on, because the whole named group is taken at once.
                        foreach (Card card in ((GroupedPile)main.Table.GetPile("Scrap")).Cards[cardClicked.Name]) {
                            card.CardAnimationState = Card.AnimationState.ShrinkToNothing;
                            main.GameStateProcessor.CardsToWaitFor.Add(card);
                        }

                        // The processor waits in this subState until every card in CardsToWaitFor
                        // has finished animating.
                        main.GameStateProcessor.subState = SubStates.WaitForAnimaition;

                        // This test compares player objects by reference, while the other branches
                        // compare player IDs.
                        if (main.Multiplayer && main.CurrentPlayer == main.LocalPlayer) {

                            CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                            main.CardPlayedMessages.Add(msg.MessageId, msg);
                            main.LastMessageIdSent = msg.MessageId;

                            //add the players to wait for
                            foreach (var player in main.Players) {
                                if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                    main.WaitingForAcksFrom.Add(player.ID.ToString());
                                }
                            }

                            main.LastResend = DateTime.Now;
                            main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedScrapToHand, msg.ToMessage(), true);
                            main.DebugText = "Sent:  " + msg.ToMessage();

                        }


                        break;
                    }

                    case GameStates.Airship:
                    case GameStates.Airship_OrcOutpost: {
                        // Only the clicked card moves from the scrap pile to the current player's
                        // hand, not its whole group.
                        cardClicked.CardAnimationState = Card.AnimationState.ScrapToHand;
                        main.GameStateProcessor.CardsToWaitFor.Add(cardClicked);

                        //determine the destination.
                        if (main.CurrentPlayer.handReference.Cards.ContainsKey(cardClicked.Name)) {
                            // If the hand already holds a card of this name, the card flies onto
                            // the first one so it joins that group; otherwise it aims at the
                            // hand's position.
                            cardClicked.Destination = main.CurrentPlayer.handReference.Cards[cardClicked.Name][0].Position;
                        } else {
                            cardClicked.Destination = main.CurrentPlayer.handReference.Position;
                        }
                       

                        // The speed is always 550. The vector (-550, 0) is rotated by the angle
                        // that AngleBetweenTwoVectors gives for the two points, and a rotation
                        // keeps its length.
                        Matrix rotationMat2 = Matrix.CreateRotationZ(global::JaldeBex.MathUtils.VectorMath.AngleBetweenTwoVectors(cardClicked.Position, cardClicked.Destination));
                        Vector2 newVelocity2 = Vector2.Transform(new Vector2(-550, 0), rotationMat2);
                        cardClicked.Velocity = newVelocity2;

                        // PlayerRef and Table are set so that the card can be placed into the
                        // right hand when its animation finishes.
                        cardClicked.PlayerRef = main.CurrentPlayer;
                        cardClicked.Table = main.Table;


                        main.GameStateProcessor.subState = SubStates.WaitForAnimaition;

                        if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                            CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                            main.CardPlayedMessages.Add(msg.MessageId, msg);
                            main.LastMessageIdSent = msg.MessageId;

                            //add the players to wait for
                            foreach (var player in main.Players) {
                                if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                    main.WaitingForAcksFrom.Add(player.ID.ToString());
                                }
                            }

                            main.LastResend = DateTime.Now;
                            main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedScrap, msg.ToMessage(), true);
                            main.DebugText = "Sent:  " + msg.ToMessage();

                        }


                        break;
                    }
                    default:
                        // Reached for a scrap click in any state without a case above, such as
                        // PlayerTurn.
                        throw new Exception("scrap pile play and no state actions were defined in OnClick of the pile.");
                }
                return;


            } else if (main.GamesState == GameStates.ThievesGuild || main.GamesState == GameStates.ThievesGuild_OrcOutpost) {

                //this is for human players making their move
                if (cardClicked.ParentPile != main.CurrentPlayer.handReference &&
                        cardClicked.ParentPile.Name != "PropBoard" && cardClicked.ParentPile.Name != "Scrap") {

                    //for opponents it is not the same since they need to animate the card all the way away from the hand to their own 
                    //hand then back to your hand.

                    switch (main.GameStateProcessor.subState) {
                        // The first click picks which opponent to steal from. That hand is turned
                        // face up and its owner is recorded before moving on to choosing a card.
                        case SubStates.SelectHand: 
                            cardClicked.ParentPile.FrontFacing = true;
                            main.GameStateProcessor.SelectedPlayerToTakeFrom = cardClicked.PlayerRef;
                            main.GameStateProcessor.subState = SubStates.SelectCardInHand;
                            break;
                        case SubStates.SelectCardInHand:
                            // The second click sends the chosen card from its hand to the current
                            // player's hand, using the same destination and speed rule as the
                            // Airship case.
                            cardClicked.CardAnimationState = Card.AnimationState.HandToHand;
                            main.GameStateProcessor.CardsToWaitFor.Add(cardClicked);

                            //determine the destination.
                            if (main.CurrentPlayer.handReference.Cards.ContainsKey(cardClicked.Name)) {
                                cardClicked.Destination = main.CurrentPlayer.handReference.Cards[cardClicked.Name][0].Position;
                            } else {
                                cardClicked.Destination = main.CurrentPlayer.handReference.Position;
                            }
                            
                           

                            Matrix rotationMat2 = Matrix.CreateRotationZ(global::JaldeBex.MathUtils.VectorMath.AngleBetweenTwoVectors(cardClicked.Position, cardClicked.Destination));
                            Vector2 newVelocity2 = Vector2.Transform(new Vector2(-550, 0), rotationMat2);
                            cardClicked.Velocity = newVelocity2;

                            cardClicked.PlayerRef = main.CurrentPlayer;
                            cardClicked.Table = main.Table;

                            // The stolen card is straightened to rotation 0 so that it matches the
                            // upright layout of the receiving hand.
                            cardClicked.Rotation = 0f;
                            // For a human thief the victim's hand is turned face down again and
                            // only the stolen card is shown; for an AI thief both stay as they
                            // were.
                            if (main.CurrentPlayer.Type != PlayerType.AI) {
                                cardClicked.ParentPile.FrontFacing = false;
                                cardClicked.FrontFacing = true;
                            }
                            
                            // The victim's selection is cleared before the animation, so no
                            // highlighted card is left in that hand.
                            cardClicked.ParentPile.ClearSelected();
                            main.GameStateProcessor.subState = SubStates.WaitForAnimaition;


                            if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                                CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                                main.CardPlayedMessages.Add(msg.MessageId, msg);
                                main.LastMessageIdSent = msg.MessageId;

                                //add the players to wait for
                                foreach (var player in main.Players) {
                                    if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                        main.WaitingForAcksFrom.Add(player.ID.ToString());
                                    }
                                }

                                main.LastResend = DateTime.Now;
                                main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedStealFromHand, msg.ToMessage(), true);
                                main.DebugText = "Sent:  " + msg.ToMessage();

                            }


                            break;
                    }
                    
                    
                    // Any other subState, such as WaitForAnimaition, ignores the click and leaves
                    // input paused.
                    return;
                }



            }


            //this is for a troll bridge interrupt
            if (main.GameStateProcessor.LastPlayerScored != main.LocalPlayer.ID &&
                cardClicked.ParentPile.Name != "PropBoard") {
                // A TrollBridge can interrupt only during PlayerTurn or LastCardPlays, after
                // someone other than the local player has scored, and only when that score was not
                // zero.
                if (main.GamesState == GameStates.PlayerTurn || main.GamesState == GameStates.LastCardPlays) {
                    if (main.GameStateProcessor.LastPointsScored != 0 && cardClicked.Name == "TrollBridge") {

                        // The interrupter is always recorded as the local player, not as the
                        // player behind entityID.
                        main.GameStateProcessor.InterruptingPlayer = main.LocalPlayer;
                        // The interrupt is sent in any multiplayer game, whoever's turn it is,
                        // unlike the other broadcasts, which require the local player to be the
                        // current one.
                        if (main.Multiplayer) { // an interrupt on any player's turn

                            CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                            main.CardPlayedMessages.Add(msg.MessageId, msg);
                            main.LastMessageIdSent = msg.MessageId;

                            //add the players to wait for
                            foreach (var player in main.Players) {
                                if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                    main.WaitingForAcksFrom.Add(player.ID.ToString());
                                }
                            }

                            main.LastResend = DateTime.Now;
                            main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.TrollBridgeActivated, msg.ToMessage(), true);
                            main.DebugText = "Sent:  " + msg.ToMessage();

                        }

                        // The end-game variant is chosen when the interrupt came during
                        // LastCardPlays.
                        if (main.GamesState == GameStates.PlayerTurn) {
                            main.GamesState = GameStates.TrollBridge;
                        } else {
                            main.GamesState = GameStates.TrollBridge_EndGame;
                        }

                        return;

                    }
                }
            }



            // A play goes ahead only for a card that is already Selected, so it takes a click
            // after the card has been selected. A selected prop board card always qualifies. A
            // hand card qualifies only when it is not OgreTent or TrollBridge, is in the clicking
            // player's hand, and either carries Special metadata or has a same-named group in the
            // scrap pile.
            if ((cardClicked.Selected && cardClicked.ParentPile.Name == "PropBoard")
                || ((cardClicked.Name != "OgreTent" && cardClicked.Name != "TrollBridge") && cardClicked.Selected && main.PlayerIndexer.GetPlayerById(entityID).handReference.ContainsCardId(cardClicked.CardId) 
                     && (cardClicked.MetaData.ContainsKey("Special") || ((GroupedPile)(main.Table.GetPile("Scrap"))).Cards.ContainsKey(cardClicked.Name)))) {


                switch (main.GamesState) {
                    // In OrcOutpost the chosen prop card is used for its own effect. Airship,
                    // FairyHouse, GnomishSteamworks and ThievesGuild play through the special card
                    // slot, and every other name moves to the hand.
                    case GameStates.OrcOutpost:

                        Pile scrapPile = main.Table.GetPile("Scrap");

                        if (cardClicked.Name == "Airship" || 
                            cardClicked.Name == "FairyHouse" || 
                            cardClicked.Name == "GnomishSteamworks" || 
                            cardClicked.Name == "ThievesGuild") {
                            if (cardClicked.Name == "Airship" || cardClicked.Name == "GnomishSteamworks") {
                                // Airship and GnomishSteamworks take from the scrap pile, so with
                                // an empty scrap pile the choice is undone and input resumes.
                                if (scrapPile.getAllCardsAsList().Count == 0) {
                                    main.PauseInput = false;
                                    cardClicked.Selected = false;
                                    return;
                                }
                            }

                            if (cardClicked.Name == "ThievesGuild") {
                                bool hasCards = false;
                                // Scans the player piles, skipping the shared piles and the
                                // current hand, by name and by reference. At the first pile with
                                // cards it sets up stealing and leaves the loop.
                                foreach (Pile pile in main.Table.Piles.Values) {
                                    if (pile.Name != "PropBoard" &&
                                        pile.Name != "Deck" &&
                                        pile.Name != "Scrap" &&
                                        pile.Name != "SpecialDeck" &&
                                        pile.Name != "SpecialCard" &&
                                        pile.Name != "Token" &&
                                        pile != main.CurrentPlayer.handReference &&
                                        pile.getAllCardsAsList().Count > 0) {
                                        hasCards = true;
                                    }


                                    if (hasCards) {
                                        // For a local thief the prop board and own hand stop
                                        // taking clicks, so the next click can only go to an
                                        // opponent's hand.
                                        if (main.CurrentPlayer.Type == PlayerType.Local) {
                                            GroupedPile hand = main.CurrentPlayer.handReference;

                                            main.Table.GetPile("PropBoard").Clickable = false;
                                            hand.Clickable = false;
                                        }

                                        // Every other player's hand is made clickable, whoever the
                                        // current player is.
                                        foreach (Player player in main.Players) {
                                            if (player != main.CurrentPlayer) {
                                                player.handReference.Clickable = true;
                                            }
                                        }

                                        
                                        break;
                                    }


                                }
                                if (!hasCards) {
                                    main.PauseInput = false;
                                    return;
                                }
                            }


                            // The special card flies to the SpecialCard pile at speed 550, turned
                            // face up and upright, and the processor waits on its
                            // SpecialCardPlayed animation.
                            SpecialCard scs = (SpecialCard)main.Table.GetPile("SpecialCard");

                            //Some of these special cards trigger animation, it's handled in GameState.Process()
                            Matrix rotationMat = Matrix.CreateRotationZ(global::JaldeBex.MathUtils.VectorMath.AngleBetweenTwoVectors(cardClicked.Position, scs.Position));
                            Vector2 newVelocity = Vector2.Transform(new Vector2(-550, 0), rotationMat);
                            cardClicked.Velocity = newVelocity;

                            cardClicked.Destination = scs.Position;
                            cardClicked.Table = main.Table;

                            cardClicked.FrontFacing = true;
                            cardClicked.Rotation = 0f;

                            cardClicked.CardAnimationState = Card.AnimationState.SpecialCardPlayed;
                            main.GameStateProcessor.CardsToWaitFor.Add(cardClicked);



                            main.GameStateProcessor.subState = SubStates.WaitForSpecialCardAnimation;



                            //go to the following game state...
                            switch (cardClicked.Name) {
                                case "Airship":
                                    main.GamesState = GameStates.Airship_OrcOutpost;
                                    break;
                                case "FairyHouse":
                                    main.GamesState = GameStates.FairyHouse_OrcOutpost;
                                    break;
                                case "GnomishSteamworks":
                                    main.GamesState = GameStates.GnomishSteamworks_OrcOutpost;
                                    break;
                                case "ThievesGuild":
                                    main.GamesState = GameStates.ThievesGuild_OrcOutpost;
                                    break;

                            }
                            // PropPulls is counted only for the four special cards, not for the
                            // names that move to the hand.
                            main.GameStateProcessor.PropPulls++;

                        } else {

                            //this is for CraftyPalace, OgreTent, and TrollBridge 
                            main.GameStateProcessor.subState = SubStates.MoveCardFromPropToHand;
                        }

                        //Tell the other players
                        if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                            CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                            main.CardPlayedMessages.Add(msg.MessageId, msg);
                            main.LastMessageIdSent = msg.MessageId;

                            //add the players to wait for
                            foreach (var player in main.Players) {
                                if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                    main.WaitingForAcksFrom.Add(player.ID.ToString());
                                }
                            }

                            main.LastResend = DateTime.Now;
                            main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedOrcOutpost, msg.ToMessage(), true);
                            main.DebugText = "Sent:  " + msg.ToMessage();

                        }

                        break;
                    default:
                        // Outside OrcOutpost a qualifying card is played directly and the turn
                        // resolves, after the same scrap and steal checks as above.
                        Pile scrapPile2 = main.Table.GetPile("Scrap");
                        Pile propPile = main.Table.GetPile("PropBoard");

                        if (cardClicked.Name == "Airship" ||
                            cardClicked.Name == "GnomishSteamworks") {
                            if (scrapPile2.getAllCardsAsList().Count == 0) {
                                main.PauseInput = false;
                                cardClicked.Selected = false;
                                return;
                            }
                        }


                        if (cardClicked.Name == "ThievesGuild") {
                            bool hasCards = false;
                            foreach (Pile pile in main.Table.Piles.Values) {
                                // Here the current hand is excluded by name only, and no
                                // clickability changes; the scan just stops at the first pile with
                                // cards.
                                if (pile.Name != "PropBoard" &&
                                    pile.Name != "Deck" &&
                                    pile.Name != "Scrap" &&
                                    pile.Name != "SpecialDeck" &&
                                    pile.Name != "SpecialCard" &&
                                    pile.Name != "Token" &&
                                    pile.Name != main.CurrentPlayer.handReference.Name &&
                                    pile.getAllCardsAsList().Count > 0) {
                                    hasCards = true;
                                }

                                if (hasCards) {
                                    break;
                                }
                            }
                            if (!hasCards) {
                                main.PauseInput = false;
                                // A rejected ThievesGuild clears the prop board selection. The
                                // Airship and Gnomish rejection above clears only the clicked
                                // card.
                                propPile.ClearSelected();
                                return;
                            }
                        }

                        // ResolveTurn is set before the broadcast, as in the OgreTent branch, and
                        // the event is CardHasBeenPlayedFromScrap.
                        main.GamesState = GameStates.ResolveTurn;

                        if (main.CurrentPlayer.ID == main.LocalPlayer.ID && main.Multiplayer) {

                            CardPlayed msg = new CardPlayed(main.PlayerIndexer.GetPlayerById(entityID).ID, cardClicked.CardId);
                            main.CardPlayedMessages.Add(msg.MessageId, msg);
                            main.LastMessageIdSent = msg.MessageId;

                            //add the players to wait for
                            foreach (var player in main.Players) {
                                if (main.LocalPlayer != player && player.Type == PlayerType.Remote) {
                                    main.WaitingForAcksFrom.Add(player.ID.ToString());
                                }
                            }

                            main.LastResend = DateTime.Now;
                            main.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.CardHasBeenPlayedFromScrap, msg.ToMessage(), true);
                            main.DebugText = "Sent:  " + msg.ToMessage();

                        }

                        break;
                }

            } else {
                // Any click that matched none of the cases above just resumes input.
                main.PauseInput = false;
            }

            

        }




        /// <summary>
        /// Used to set the cards clickable property to a certain value.
        /// </summary>
        /// <param name="clickable">If true then all cards in the pile are now clickable.  If false then none are clickable.</param>
        public void UpdateCardsClickable(bool clickable) {
            // Sets each card's flag, not the pile's own Clickable property, which OnClick sets
            // separately on hands and the prop board.
            foreach (Card card in getAllCardsAsList()) {
                card.Clickable = clickable;
            }
        }
        /// <summary>
        /// This method returns all cards of the pile as a List<Card>.
        /// </summary>
        /// <returns>List<Card></returns>
        public abstract List<Card> getAllCardsAsList();

        /// <summary>
        /// Removes cards from pile, careful, this has eccentricity if a Card in a GroupedPile.
        /// </summary>
        /// <param name="card">The card you want to remove</param>
        /// <param name="removeAll">Should all like cards be removed (relevant to grouped)?</param>
        public abstract void RemoveCards(Card card, bool removeAll);

        /// <summary>
        /// Adds a card to the pile.
        /// </summary>
        /// <param name="card">Adds a card</param>
        public abstract void AddCard(Card card);

        /// <summary>
        /// Selects all cards in the pile except the cards passed in.
        /// </summary>
        /// <param name="card">Card to exclude from selection.</param>
        public abstract void SelectAllOthers(Card card);

        /// <summary>
        /// Clears out a pile.
        /// </summary>
        public abstract void ClearPile();
    }
}
