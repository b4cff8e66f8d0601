/*
 * Holds the identity, seed-driven random source, score and hand of one participant, and implements
 * automated turns that pick a card and click it on the player's behalf. AIUpdate reads the current
 * AI level, game state and substate from the MainGame screen, then either clicks a card directly
 * or falls back to pullFromPropBoard. Both methods act only through OnClick on a card or its
 * ParentPile, passing this player's ID, so the game's own click handling applies the move. All
 * random choices come from the single seeded rand instance, so the same seed and the same sequence
 * of calls give the same decisions. The scrap pile ("Scrap") and property board ("PropBoard") are
 * fetched by name from the table on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnrealEstate;
using UnrealEstate.Screens;
using UnrealEstate.StateHandling;
using JallaNo.Spoke.FieldObjects;

namespace JallaNo.Spoke.MasterObjects
{
    /// <summary>
    /// A participant in a game; hands and scores are held by reference and mutated by the game
    /// through clicks, not by this class.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Set once in setupPlayer; exposed read-only through ID and used as the actor identity in
        /// every OnClick call and in LastPlayerScored.
        /// </summary>
        private Guid id { get; set; }
        public Guid ID
        {
            get
            {
                return id;
            }
        }
        public int PhotonId { get; set; }
        public string Name { get; set; }
        public bool Assigned { get; set; }
        /// <summary>
        /// Grouped by card name: the AI code reads Cards[name].Count as the number of copies held,
        /// Cards[name][0] as one copy, and Cards.Count as the number of distinct names.
        /// </summary>
        public GroupedPile handReference { get; set; }
        public PlayerType Type { get; set; }
        public int Score { get; set; }
        
        /// <summary>
        /// Drawn once in setupPlayer from 5 to 8; in Hard mode a scrap-match pick scoring below
        /// this is dropped once more than two players are present and the scoring round is passed.
        /// </summary>
        private int possibleScoreThreshold = 0;
        /// <summary>
        /// Drawn from 4 to 7; Hard mode applies possibleScoreThreshold only when RoundCount is
        /// greater than this.
        /// </summary>
        private int scoringRound = 0;
        /// <summary>
        /// Drawn from 4 to 7; Hard mode applies drawingScoreThreshold to property-board candidates
        /// only when RoundCount is greater than this.
        /// </summary>
        private int drawingRound = 0;
        /// <summary>
        /// Drawn from 5 to 8; a local player's advantage value on a property-board card below this
        /// is zeroed in Hard mode, under the same player-count and round conditions.
        /// </summary>
        private int drawingScoreThreshold = 0;
        /// <summary>
        /// Shared by every random decision of this player; adding, removing or reordering any Next
        /// or NextDouble call shifts all later choices for the same seed.
        /// </summary>
        public Random rand;

        /// <summary>
        /// Use this overload when the identity must match an existing one, for example when
        /// rebuilding the same participant elsewhere.
        /// </summary>
        public Player(string name, int seed, Guid id, PlayerType type = PlayerType.Local)
        {
            setupPlayer(name, seed, id, type);
        }

        /// <summary>
        /// Gives the player a fresh random Guid, so two players built this way never share an ID
        /// even with equal names and seeds.
        /// </summary>
        public Player(string name, int seed, PlayerType type = PlayerType.Local)
        {
            setupPlayer(name, seed, Guid.NewGuid(), type);
        }

        /// <summary>
        /// Resets the player to unassigned with score 0 and seeds rand, then draws the four AI
        /// thresholds from it.
        /// </summary>
        private void setupPlayer(string name, int seed, Guid id, PlayerType type = PlayerType.Local)
        {
            this.Name = name;
            this.id = id;
            this.Assigned = false;
            this.Type = type;
            this.Score = 0;
            this.rand = new Random(seed);

            // The four draws run in this fixed order right after seeding, so a given seed always
            // yields the same thresholds; Next's upper bound is exclusive, so 5..9 gives 5 to 8
            // and 4..8 gives 4 to 7.
            this.possibleScoreThreshold = this.rand.Next(5, 9);
            this.drawingScoreThreshold = this.rand.Next(5, 9);
            this.drawingRound = this.rand.Next(4, 8);
            this.scoringRound = this.rand.Next(4, 8);
        }

        /// <summary>
        /// Makes one automated move: branches on AI level, then on game state, and clicks a scrap
        /// card, an opponent's hand card, a hand card or a property-board card. Returns false
        /// whenever it handled the state itself, including special states where the substate did
        /// not call for action; true comes back only from pullFromPropBoard when no card was
        /// clicked.
        /// </summary>
        public virtual bool AIUpdate(UnrealEstateGame game)
        {
            // The casts to MainGame and GroupedPile throw InvalidCastException if the screen or
            // pile is of another type.
            GroupedPile sp = (GroupedPile)((MainGame)game.GameScreen).Table.GetPile("Scrap");

            AILevel aILevel = ((MainGame)game.GameScreen).AiLevel;
            switch (aILevel)
            {
                // Normal level: fixed responses for the special states, otherwise a value-weighted
                // hand play with a chance of falling back to the property board.
                case AILevel.Normal:
                    {
                        GameStates states = ((MainGame)game.GameScreen).GamesState;
                        switch (states)
                        {
                            // While the state waits for a scrap card, a uniformly random card from
                            // the scrap pile is selected and clicked; in any other substate
                            // nothing is clicked.
                            case GameStates.GnomishSteamworks:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                // Returning false here keeps the turn handling inside the special
                                // state instead of drawing from the property board.
                                return false;
                            case GameStates.Airship:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                return false;
                            // Both thief states share the same steal logic: pick a random
                            // opponent, then a random card from their hand.
                            case GameStates.ThievesGuild:
                            case GameStates.ThievesGuild_OrcOutpost:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.SelectCardInHand)
                                {

                                    Player player = null;
                                    // Keeps drawing random player indices until it lands on
                                    // someone other than this player whose hand has at least one
                                    // card name in it.
                                    while (player == null || (player.ID == this.ID || player.handReference.Cards.Count == 0))
                                    {
                                        int idx = (rand.Next(0, ((MainGame)game.GameScreen).Players.Count));
                                        player = ((MainGame)game.GameScreen).Players[idx];
                                    }
                                    // The chosen card is clicked with this player's ID as actor,
                                    // so the click handler sees the thief rather than the card's
                                    // owner.
                                    var cards = player.handReference.getAllCardsAsList();

                                    int CardIndex = rand.Next(0, cards.Count);
                                    cards[CardIndex].Selected = true;
                                    cards[CardIndex].OnClick(game, this.ID, cards[CardIndex]);
                                }
                                return false;
                            default:
                                // Both draws are taken on every call in this branch, even when
                                // they end up unused, which keeps the random sequence stable
                                // across outcomes.
                                double value = rand.NextDouble();
                                double useDruid = rand.NextDouble();
                                // In the first round (RoundCount below 2) a hand play is always
                                // attempted; afterwards only with roughly 40 percent chance,
                                // otherwise the move goes to the property board.
                                if (((MainGame)game.GameScreen).RoundCount < 2 || value > .6)
                                {
                                    int candidateValue = 0;
                                    Card selectedCard = null;

                                    //Get candidate card;
                                    List<Card> candidates = this.handReference.getAllCardsAsList();
                                    // The search needs at least one hand card and at least one
                                    // scrap group; if either is empty, control drops through to
                                    // pullFromPropBoard.
                                    if (candidates.Count > 0 && sp.Cards.Count > 0)
                                    {
                                        //Search for scrapSet Match
                                        foreach (Card c in candidates)
                                        {
                                            foreach (string m in sp.Cards.Keys)
                                            {
                                                if (c.Name == m)
                                                {
                                                    int cnt = 0;
                                                    // Value of a hand card that matches a scrap group:
                                                    // its Value times copies in hand times copies in
                                                    // scrap. Example: Value 3, two in hand, two in scrap
                                                    // gives 3*2*2 = 12. Only a strictly higher total
                                                    // replaces the pick, so ties keep the earlier card.
                                                    cnt = (int.Parse(c.MetaData["Value"]) * handReference.Cards[c.Name].Count) * sp.Cards[c.Name].Count;
                                                    if (cnt > candidateValue)
                                                    {
                                                        selectedCard = c;
                                                        candidateValue = cnt;
                                                    }
                                                }
                                            }
                                        }

                                        // The special overrides below run in order, so a later one
                                        // that also matches replaces an earlier one; all share the
                                        // single useDruid draw.
                                        if (this.handReference.Cards.ContainsKey("FairyHouse") && useDruid > .5)
                                        {
                                            selectedCard = this.handReference.Cards["FairyHouse"][0];
                                        }

                                        // sp.getAllCardsAsList().Count counts every scrap card,
                                        // not groups; with 5 scrap cards and a best match worth 4
                                        // the bank is played. No useDruid check applies to it.
                                        if (this.handReference.Cards.ContainsKey("GoblinBank") && sp.getAllCardsAsList().Count > candidateValue)
                                        {
                                            selectedCard = this.handReference.Cards["GoblinBank"][0];
                                        }

                                        // Airship needs both the 50 percent useDruid check and
                                        // more scrap cards than the best match value.
                                        if (this.handReference.Cards.ContainsKey("Airship") && useDruid > .5 && sp.getAllCardsAsList().Count > candidateValue)
                                        {
                                            selectedCard = this.handReference.Cards["Airship"][0];
                                        }

                                        // The rand.Next(0, 7) draw only happens when the earlier
                                        // conditions hold, because && short-circuits; it gives 0
                                        // to 6, so the hand must hold fewer distinct names than
                                        // that draw.
                                        if (this.handReference.Cards.ContainsKey("OrcOutpost") && useDruid > .5 && ((MainGame)game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count > 2 && this.handReference.Cards.Count < this.rand.Next(0, 7))
                                        {
                                            selectedCard = this.handReference.Cards["OrcOutpost"][0];
                                        }

                                        // Clicks through the card's ParentPile rather than the
                                        // card, so the hand pile's click handling plays it.
                                        if (selectedCard != null)
                                        {
                                            selectedCard.Selected = true;
                                            selectedCard.ParentPile.OnClick(game, this.ID, selectedCard);
                                            return false;
                                        }
                                    }
                                }
                                // Reached when no hand play was attempted, a search input was
                                // empty, or no card was selected.
                                return pullFromPropBoard(game);
                        }
                        break;
                    }
                // Hard level: scores hand cards against scrap groups, weighs how much each card
                // would help local players, and may replace the result with a better
                // property-board card.
                case AILevel.Hard:
                    {
                        GameStates states = ((MainGame)game.GameScreen).GamesState;
                        switch (states)
                        {
                            // The special states behave exactly as at Normal level.
                            case GameStates.GnomishSteamworks:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                return false;
                            case GameStates.Airship:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                return false;
                            case GameStates.ThievesGuild:
                            case GameStates.ThievesGuild_OrcOutpost:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.SelectCardInHand)
                                {

                                    Player player = null;
                                    while (player == null || (player.ID == this.ID || player.handReference.Cards.Count == 0))
                                    {
                                        int idx = (rand.Next(0, ((MainGame)game.GameScreen).Players.Count));
                                        player = ((MainGame)game.GameScreen).Players[idx];
                                    }
                                    var cards = player.handReference.getAllCardsAsList();

                                    int CardIndex = rand.Next(0, cards.Count);
                                    cards[CardIndex].Selected = true;
                                    cards[CardIndex].OnClick(game, this.ID, cards[CardIndex]);
                                }
                                return false;
                            default:
                                // Only one roll is taken for the special overrides; each needs
                                // more than 0.8, so together they apply about 20 percent of the
                                // time.
                                double useDruid = rand.NextDouble();
                                // Weight applied to scores that involve a local player's holdings,
                                // making cards those players would also profit from rank higher.
                                float scorePercentAd = 1.2f;
                                float currentScore = 0;

                                Card selectedCard = null;
                                List<Card> candidates = this.handReference.getAllCardsAsList();
                                // With an empty hand or empty scrap, the hand search is skipped
                                // entirely and selectedCard stays null, sending control to the
                                // property-board scan below.
                                if (candidates.Count > 0 && sp.Cards.Count > 0)
                                {
                                    int candidateValue = 0;
                                    //Search for scrapSet Match
                                    foreach (Card c in candidates)
                                    {
                                        foreach (string m in sp.Cards.Keys)
                                        {
                                            if (c.Name == m)
                                            {
                                                // Reset for each matching card so a failed parse
                                                // leaves 0 instead of the previous card's value; the
                                                // try catches a missing Value key or non-integer
                                                // text.
                                                candidateValue = 0;
                                                try
                                                {
                                                    candidateValue = (int.Parse(c.MetaData["Value"]) * handReference.Cards[c.Name].Count) * sp.Cards[c.Name].Count;
                                                }
                                                catch (Exception e)
                                                {
                                                    var err = e.Message;
                                                }
                                                // For each local player, adds what the same card is
                                                // worth to their hand. Example: candidateValue 12
                                                // and a local player holding one copy of a Value 3
                                                // card with two in scrap gives advValue 3*1*2 = 6.
                                                for (int p = 0; ((MainGame)game.GameScreen).Players.Count > p; p++)
                                                {
                                                    Player player = ((MainGame)game.GameScreen).Players[p];
                                                    if (player.Type == PlayerType.Local)
                                                    {
                                                        int advValue = 0;
                                                        if (player.handReference.Cards.ContainsKey(c.Name))
                                                        {
                                                            try
                                                            {
                                                                advValue = (int.Parse(c.MetaData["Value"]) * player.handReference.Cards[c.Name].Count) * sp.Cards[c.Name].Count;
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var err = e.Message;
                                                            }
                                                        }
                                                        // Only local players reach this line, so the score
                                                        // is (candidateValue + advValue) * 1.2; with the
                                                        // example, (12 + 6) * 1.2 = 21.6.
                                                        float score = (player.Type == PlayerType.Local ? ((candidateValue + advValue) * scorePercentAd) : (candidateValue + advValue));

                                                        if (currentScore < score)
                                                        {
                                                            selectedCard = c;
                                                            currentScore = score;
                                                        }
                                                    }

                                                }
                                                // Lets the card win on its own value, which is what
                                                // chooses a card when there is no local player at
                                                // all.
                                                if (candidateValue > currentScore)
                                                {
                                                    selectedCard = c;
                                                    currentScore = candidateValue;
                                                }
                                            }
                                        }
                                    }

                                    // In games with more than two players, after scoringRound, a
                                    // best match scoring below possibleScoreThreshold is discarded
                                    // and currentScore reset to 0 so the property board can win
                                    // easily.
                                    if (((MainGame)game.GameScreen).Players.Count > 2 && currentScore < this.possibleScoreThreshold && ((MainGame)game.GameScreen).RoundCount > this.scoringRound)
                                    {
                                        selectedCard = null;
                                        currentScore = 0;
                                    }

                                    // As at Normal level, later overrides replace earlier ones;
                                    // GoblinBank comes last here and needs no useDruid roll.
                                    if (this.handReference.Cards.ContainsKey("FairyHouse") && useDruid > .8f)
                                    {
                                        selectedCard = this.handReference.Cards["FairyHouse"][0];
                                    }

                                    // Compares the total number of scrap cards with the float
                                    // currentScore of the pick so far.
                                    if (this.handReference.Cards.ContainsKey("Airship") && useDruid > .8f && sp.getAllCardsAsList().Count > currentScore)
                                    {
                                        selectedCard = this.handReference.Cards["Airship"][0];
                                    }

                                    // Same property-board and hand-size conditions as Normal, but
                                    // gated by the 0.8 roll.
                                    if (this.handReference.Cards.ContainsKey("OrcOutpost") && useDruid > .8f && ((MainGame)game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count > 2 && this.handReference.Cards.Count < this.rand.Next(0, 7))
                                    {
                                        selectedCard = this.handReference.Cards["OrcOutpost"][0];
                                    }

                                    // GoblinBank wins whenever the scrap pile holds more cards
                                    // than the current best score, overriding every earlier pick.
                                    if (this.handReference.Cards.ContainsKey("GoblinBank") && sp.getAllCardsAsList().Count > currentScore)
                                    {
                                        selectedCard = this.handReference.Cards["GoblinBank"][0];
                                    }


                                }

                                // The property board is scanned when nothing was chosen or after
                                // round 3; currentScore still holds the hand pick's score, so a
                                // board card only replaces it with a strictly higher score.
                                if (selectedCard == null || ((MainGame)game.GameScreen).RoundCount > 3)
                                {
                                    foreach (Card card in ((OrderedPile)((MainGame)game.GameScreen).Table.GetPile("PropBoard")).getAllCardsAsList())
                                    {
                                        int bottleMultiplier = 0;
                                        try
                                        {
                                            // Copies of the same name already in scrap multiply
                                            // the card's value; a card with no scrap group, or a
                                            // failed lookup, counts with multiplier 1.
                                            bottleMultiplier = sp.Cards.ContainsKey(card.Name) ? sp.Cards[card.Name].Count : 0;
                                        }
                                        catch (Exception e)
                                        {
                                            var err = e.Message;
                                        }
                                        if (bottleMultiplier == 0)
                                        {
                                            bottleMultiplier = 1;
                                        }
                                        int value = 0;
                                        // Value for this player: Value times copies already held
                                        // times multiplier when the name is in hand, else Value
                                        // times multiplier.
                                        if (this.handReference.Cards.ContainsKey(card.Name))
                                        {
                                            try
                                            {
                                                value = (int.Parse(card.MetaData["Value"]) * handReference.Cards[card.Name].Count * bottleMultiplier);
                                            }
                                            catch (Exception e)
                                            {
                                                var err = e.Message;
                                            }


                                        }
                                        else
                                        {
                                            try
                                            {
                                                value = (int.Parse(card.MetaData["Value"]) * bottleMultiplier);
                                            }
                                            catch (Exception e)
                                            {
                                                var err = e.Message;
                                            }

                                        }
                                        Player player = null;
                                        // Only local players contribute; with none, no board card
                                        // can be selected here and the hand pick stands.
                                        for (int p = 0; ((MainGame)game.GameScreen).Players.Count > p; p++)
                                        {
                                            player = ((MainGame)game.GameScreen).Players[p];
                                            if (player.Type == PlayerType.Local)
                                            {
                                                int advValue = 0;
                                                if (player.handReference.Cards.ContainsKey(card.Name))
                                                {
                                                    try
                                                    {
                                                        // A local player's stake counts one more scrap copy,
                                                        // as if this card joined the group. Example: Value
                                                        // 2, one scrap copy, local player holds two:
                                                        // 2*2*(1+1) = 8.
                                                        advValue = ((int.Parse(card.MetaData["Value"]) * player.handReference.Cards[card.Name].Count) * (sp.Cards.ContainsKey(card.Name) ? sp.Cards[card.Name].Count + 1 : 1));
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var err = e.Message;
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        advValue = ((int.Parse(card.MetaData["Value"]) * (sp.Cards.ContainsKey(card.Name) ? sp.Cards[card.Name].Count + 1 : 1)));
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var err = e.Message;
                                                    }
                                                }
                                                // Late in games with more than two players, small
                                                // stakes below drawingScoreThreshold are ignored so
                                                // only large opponent gains steer the pick.
                                                if (((MainGame)game.GameScreen).Players.Count > 2 && advValue < this.drawingScoreThreshold && ((MainGame)game.GameScreen).RoundCount > this.drawingRound)
                                                {
                                                    advValue = 0;
                                                }
                                                // Continuing the example with this player's value 2:
                                                // (8 + 2) * 1.2 = 12, which replaces the pick only
                                                // if it beats currentScore.
                                                float score = (player.Type == PlayerType.Local ? ((advValue + value) * scorePercentAd) : (advValue + value));

                                                if (currentScore < score)
                                                {
                                                    selectedCard = card;
                                                    currentScore = score;
                                                }
                                            }

                                        }

                                    }
                                }
                                // Clicks the final pick through its parent pile, which may be the
                                // hand or the property board depending on which scan chose it.
                                if (selectedCard != null)
                                {
                                    selectedCard.Selected = true;
                                    selectedCard.ParentPile.OnClick(game, this.ID, selectedCard);
                                    return false;
                                }
                                else
                                {
                                    return pullFromPropBoard(game);
                                }

                        }
                        break;
                    }
                // Any other AI level: fixed responses for special states, otherwise plays the last
                // scrap-matching hand card or a special card, with frequent property-board
                // fallback.
                default:
                    {
                        var states = ((MainGame)game.GameScreen).GamesState;
                        switch (states)
                        {
                            case GameStates.GnomishSteamworks:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                return false;
                            case GameStates.Airship:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.WaitForScrapCardPlayed)
                                {
                                    List<Card> scrapCards = sp.getAllCardsAsList();
                                    int CardIndex = rand.Next(0, scrapCards.Count);
                                    scrapCards[CardIndex].Selected = true;
                                    scrapCards[CardIndex].OnClick(game, this.ID, scrapCards[CardIndex]);
                                }
                                return false;
                            case GameStates.ThievesGuild:
                            case GameStates.ThievesGuild_OrcOutpost:
                                if (((MainGame)game.GameScreen).GameStateProcessor.subState == SubStates.SelectCardInHand)
                                {

                                    Player player = null;
                                    while (player == null || (player.ID == this.ID || player.handReference.Cards.Count == 0))
                                    {
                                        int idx = (rand.Next(0, ((MainGame)game.GameScreen).Players.Count));
                                        player = ((MainGame)game.GameScreen).Players[idx];
                                    }
                                    var cards = player.handReference.getAllCardsAsList();

                                    int CardIndex = rand.Next(0, cards.Count);
                                    cards[CardIndex].Selected = true;
                                    cards[CardIndex].OnClick(game, this.ID, cards[CardIndex]);
                                }
                                return false;
                            default:
                                double value = rand.NextDouble();
                                double useDruid = rand.NextDouble();
                                // In later rounds a hand play is attempted only with about 35
                                // percent chance.
                                if (((MainGame)game.GameScreen).RoundCount < 2 || value > .65)
                                {
                                    Card selectedCard = null;

                                    //Get candidate card;
                                    List<Card> candidates = this.handReference.getAllCardsAsList();
                                    if (candidates.Count > 0 && sp.Cards.Count > 0)
                                    {
                                        //Search for scrapSet Match
                                        foreach (Card c in candidates)
                                        {
                                            // The break leaves only the inner loop, so the outer
                                            // loop continues and the last hand card with a scrap
                                            // match is the one kept.
                                            foreach (string m in sp.Cards.Keys)
                                            {
                                                if (c.Name == m)
                                                {

                                                    selectedCard = c;
                                                    break;
                                                }
                                            }
                                        }

                                        // Each special override fires when useDruid exceeds 0.2,
                                        // so with one roll they apply together or not at all; the
                                        // last one that matches wins: OrcOutpost, then Airship,
                                        // GoblinBank, FairyHouse.
                                        if (this.handReference.Cards.ContainsKey("FairyHouse") && useDruid > .2f)
                                        {
                                            selectedCard = this.handReference.Cards["FairyHouse"][0];
                                        }

                                        if (this.handReference.Cards.ContainsKey("GoblinBank") && useDruid > .2f)
                                        {
                                            selectedCard = this.handReference.Cards["GoblinBank"][0];
                                        }

                                        if (this.handReference.Cards.ContainsKey("Airship") && useDruid > .2f)
                                        {
                                            selectedCard = this.handReference.Cards["Airship"][0];
                                        }

                                        // Besides the roll, needs more than two property-board
                                        // cards and fewer distinct hand names than a fresh 0 to 6
                                        // draw.
                                        if (this.handReference.Cards.ContainsKey("OrcOutpost") && useDruid > .2f && ((MainGame)game.GameScreen).Table.GetPile("PropBoard").getAllCardsAsList().Count > 2 && this.handReference.Cards.Count < this.rand.Next(0, 7))
                                        {
                                            selectedCard = this.handReference.Cards["OrcOutpost"][0];
                                        }

                                        if (selectedCard != null)
                                        {
                                            selectedCard.Selected = true;
                                            selectedCard.ParentPile.OnClick(game, this.ID, selectedCard);
                                            return false;
                                        }
                                    }
                                }
                                // Also reached when the hand search found no match and no special
                                // card applied.
                                return pullFromPropBoard(game);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Picks a property-board card and clicks it. Returns false after any click; returns true
        /// only when nothing was clicked, after recording this player as last scorer with zero
        /// points.
        /// </summary>
        public bool pullFromPropBoard(UnrealEstateGame game)
        {
            // The property board is an ordered pile indexed by position, while the scrap pile is
            // grouped by name.
            OrderedPile op = (OrderedPile)((MainGame)game.GameScreen).Table.GetPile("PropBoard");
            List<Card> cards = op.getAllCardsAsList();
            GroupedPile sp = (GroupedPile)((MainGame)game.GameScreen).Table.GetPile("Scrap");
            Card selectedCard = null;
            Card special = null;

            AILevel aILevel = ((MainGame)game.GameScreen).AiLevel;
            switch (aILevel)
            {
                case AILevel.Normal:
                    // Cards are examined in board order; the first card with a "Special" metadata
                    // key ends the scan, so cards after it are never considered.
                    foreach (Card card in cards)
                    {
                        if (card.MetaData.ContainsKey("Special"))
                        {
                            special = card;
                            break;
                        }
                        // Only cards whose name already appears in this player's hand or in the
                        // scrap pile are candidates; the first becomes the pick.
                        if (this.handReference.Cards.ContainsKey(card.Name) || sp.Cards.ContainsKey(card.Name))
                        {
                            if (selectedCard == null)
                            {
                                selectedCard = card;
                            }
                            else
                            {
                                int currentValue = 0;
                                int candidateValue = 0;
                                if (card.MetaData.ContainsKey("Value"))
                                {
                                    candidateValue = int.Parse(card.MetaData["Value"]);
                                }
                                if (selectedCard.MetaData.ContainsKey("Value"))
                                {
                                    currentValue = int.Parse(selectedCard.MetaData["Value"]);

                                }
                                // A later candidate with a higher Value replaces the pick with
                                // about 70 percent chance; missing Value keys count as 0. Example:
                                // pick Value 2, candidate Value 4, roll 0.5 gives a switch.
                                if (currentValue < candidateValue && rand.NextDouble() > .3)
                                {
                                    selectedCard = card;
                                }

                            }
                        }
                    }
                    // A found special card overrides any candidate half of the time.
                    if (special != null && rand.NextDouble() > .5)
                    {
                        selectedCard = special;
                    }

                    // On success the card is clicked through the property board and false is
                    // returned.
                    if (selectedCard != null)
                    {
                        selectedCard.Selected = true;
                        selectedCard.ParentPile.OnClick(game, this.ID, selectedCard);
                        return false;
                    }
                    else
                    {
                        // With no candidate, a uniformly random board card is taken whenever
                        // op.Cards is not empty.
                        if (op.Cards.Count > 0)
                        {
                            Card pullSelectedCard = op.Cards[rand.Next(0, op.Cards.Count)];
                            pullSelectedCard.Selected = true;
                            pullSelectedCard.ParentPile.OnClick(game, this.ID, pullSelectedCard);
                            return false;
                        }
                    }
                    break;
                // Hard level uses the same selection rules and probabilities as Normal.
                case AILevel.Hard:
                    {
                        foreach (Card card in cards)
                        {
                            if (card.MetaData.ContainsKey("Special"))
                            {
                                special = card;
                                break;
                            }
                            if (this.handReference.Cards.ContainsKey(card.Name) || sp.Cards.ContainsKey(card.Name))
                            {
                                if (selectedCard == null)
                                {
                                    selectedCard = card;
                                }
                                else
                                {
                                    int currentValue = 0;
                                    int candidateValue = 0;
                                    if (card.MetaData.ContainsKey("Value"))
                                    {
                                        candidateValue = int.Parse(card.MetaData["Value"]);
                                    }
                                    if (selectedCard.MetaData.ContainsKey("Value"))
                                    {
                                        currentValue = int.Parse(selectedCard.MetaData["Value"]);

                                    }
                                    if (currentValue < candidateValue && rand.NextDouble() > .3)
                                    {
                                        selectedCard = card;
                                    }

                                }
                            }
                        }
                        if (special != null && rand.NextDouble() > .5)
                        {
                            selectedCard = special;
                        }

                        if (selectedCard != null)
                        {
                            selectedCard.Selected = true;
                            selectedCard.ParentPile.OnClick(game, this.ID, selectedCard);
                            return false;
                        }
                        else
                        {
                            if (op.Cards.Count > 0)
                            {
                                Card pullSelectedCard = op.Cards[rand.Next(0, op.Cards.Count)];
                                pullSelectedCard.Selected = true;
                                pullSelectedCard.ParentPile.OnClick(game, this.ID, pullSelectedCard);
                                return false;
                            }
                        }
                        break;
                    }
                // Other levels skip all valuation and click a random board card when one exists.
                default:
                    {
                        if (op.Cards.Count > 0)
                        {
                            Card selectCard = op.Cards[rand.Next(0, op.Cards.Count)];
                            selectCard.Selected = true;
                            selectCard.ParentPile.OnClick(game, this.ID, selectCard);
                            return false;
                        }
                        break;
                    }
            }
            ((MainGame)game.GameScreen).GameStateProcessor.LastPlayerScored = this.id;
            ((MainGame)game.GameScreen).GameStateProcessor.LastPointsScored = 0;
            // Only reached when no card was clicked; the two assignments above record this player
            // with zero points before returning true.
            return true;
        }

        /// <summary>
        /// Clicks the first property-board card, in board order, whose name already has a scrap
        /// group.
        /// </summary>
        public bool pullScorableFromPropBoard(UnrealEstateGame game)
        {
            OrderedPile op = (OrderedPile)((MainGame)game.GameScreen).Table.GetPile("PropBoard");
            ScrapPile sp = (ScrapPile)((MainGame)game.GameScreen).Table.GetPile("Scrap");
            // An empty board is the only case that returns true; no scorer fields are set here.
            if (op.Cards.Count > 0)
            {
                foreach (Card card in op.getAllCardsAsList())
                {
                    // Matching is by card name against the scrap pile's group keys.
                    if (sp.Cards.ContainsKey(card.Name))
                    {
                        Card selectedCard = card;
                        selectedCard.Selected = true;
                        selectedCard.ParentPile.OnClick(game, this.ID, card);
                        return false;
                    }
                }
                // A non-empty board returns false even when no card matched and nothing was
                // clicked.
                return false;
            }

            // Empty board: nothing could be pulled.
            return true;

        }
    }
}
