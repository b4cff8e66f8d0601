/*
 * Plays single-player rules on a live game. Each test starts a game from a TestHome, presses the
 * menu buttons for a normal two-player game against the AI, and runs frames until the local player
 * may draft. It then rearranges piles directly, clicks cards through GameDriver and asserts on
 * MainGame's state, scores and piles. RunUntil advances frame by frame until a condition holds and
 * fails after five minutes. Move and Elsewhere take cards by name only from piles other than the
 * local hand and the scrap pile.
 */
using System;
using System.Linq;
using JallaNo.Spoke.FieldObjects;
using UnrealEstate.Screens;
using Xunit;

namespace UnrealEstate.Tests
{
    /// <summary>
    /// The rules a single-player game rests on, played on a real table as the local player clicks.
    /// </summary>
    public class GameRulesTests
    {
        /// <summary>
        /// The config is written before StartGame, and the menu is pressed in the order
        /// SinglePlayer, NormalButton, 2Player. The wait ends only on the local player's turn, with
        /// input unpaused and the processor in SetCardAnimation. While waiting, PlayLocalTurn is
        /// called only in the Discarding state. The caller owns the returned DesktopGame and
        /// disposes it.
        /// </summary>
        private static (DesktopGame, MainGame) LocalPlayersTurn(TestHome home)
        {
            home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
            var game = home.StartGame();
            var menu = game.UnrealEstate.Screens.GetScreen("MainMenu");
            GameDriver.Press(menu, "SinglePlayer");
            GameDriver.Press(menu, "NormalButton");
            GameDriver.Press(menu, "2Player");
            var main = (MainGame)game.UnrealEstate.GameScreen;
            // the AI may play first: a Fairy House of its waits for a card from the local hand
            RunUntil(game, () => main.GamesState == GameStates.PlayerTurn && main.PlayerTurnQueue.Peek() == main.LocalPlayer && !main.PauseInput
                && main.GameStateProcessor.subState == SubStates.SetCardAnimation,
                () => { if (main.GamesState == GameStates.Discarding) GameDriver.PlayLocalTurn(game.UnrealEstate); });
            return (game, main);
        }

        /// <summary>
        /// done is checked before each frame, so a condition that already holds runs no frame;
        /// eachFrame runs after every frame, never before the first.
        /// </summary>
        private static void RunUntil(DesktopGame game, Func<bool> done, Action eachFrame = null)
        {
            var deadline = DateTime.Now.AddMinutes(5);
            while (!done())
            {
                // The deadline is an assertion, so a stuck game fails the test with its GamesState
                // in the message.
                Assert.True(DateTime.Now < deadline, "timed out in " + ((MainGame)game.UnrealEstate.GameScreen).GamesState);
                game.RunOneFrame();
                eachFrame?.Invoke();
            }
        }

        // Moves cards of that name from the piles other than the local hand and the scrap pile into the pile
        private static Card[] Move(MainGame main, string name, int count, Pile to)
        {
            // Piles are searched in the order Table.Piles yields them, and Take stops at the first
            // count matches; each card keeps its pile so it is removed from the right one.
            var cards = Elsewhere(main).SelectMany(p => p.getAllCardsAsList().Where(c => c.Name == name).Select(c => (p, c)))
                .Take(count).ToArray();
            // Finding fewer copies than asked fails here, before any card is moved.
            Assert.Equal(count, cards.Length);
            foreach (var (from, card) in cards)
            {
                from.RemoveCards(card, false);
                // GameDriver.Click skips its selecting click when a card is already Selected, so
                // clearing the flag makes a later Click both select and play the card.
                card.Selected = false;
                to.AddCard(card);
            }
            return cards.Select(c => c.c).ToArray();
        }

        private static System.Collections.Generic.IEnumerable<Pile> Elsewhere(MainGame main)
        {
            // Every pile except the local hand and the one named Scrap is a source, including the
            // AI hand, the board and the deck.
            return main.Table.Piles.Values.Where(p => p != main.LocalPlayer.handReference && p.Name != "Scrap");
        }

        [Fact]
        public void PlayingASetScoresScrapCountTimesValueTimesSetSize() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                var (game, main) = LocalPlayersTurn(home);
                using (game)
                {
                    var hand = main.LocalPlayer.handReference;
                    var scrap = main.Table.GetPile("Scrap");
                    hand.ClearPile();
                    scrap.ClearPile();
                    // Takes the non-special name with the most copies, since four are needed: two
                    // for the hand and two for the scrap pile.
                    var building = Elsewhere(main).SelectMany(p => p.getAllCardsAsList()).Where(c => !c.MetaData.ContainsKey("Special"))
                        .GroupBy(c => c.Name).OrderByDescending(g => g.Count()).First().Key;
                    var set = Move(main, building, 2, hand);
                    Move(main, building, 2, scrap);
                    int value = int.Parse(set[0].MetaData["Value"]);

                    GameDriver.Click(game.UnrealEstate, set[0]);
                    Assert.Equal(GameStates.ResolveTurn, main.GamesState);
                    RunUntil(game, () => main.GamesState != GameStates.ResolveTurn);

                    // Two scrap copies times Value times two cards played: with Value 3 that is 2
                    // × 3 × 2 = 12. Score can match LastPointsScored only if the local player had
                    // scored nothing before.
                    Assert.Equal(2 * value * 2, main.GameStateProcessor.LastPointsScored);
                    Assert.Equal(2 * value * 2, main.LocalPlayer.Score);
                    Assert.Equal(GameStates.Scoring, main.GamesState);
                }
            }
        });

        [Fact]
        public void CardsThatCannotBePlayedStayInTheHand() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                var (game, main) = LocalPlayersTurn(home);
                using (game)
                {
                    var hand = main.LocalPlayer.handReference;
                    var scrap = main.Table.GetPile("Scrap");
                    hand.ClearPile();
                    scrap.ClearPile();
                    var airship = Move(main, "Airship", 1, hand)[0];
                    // Only this card's name is used; Move takes the first card of that name it
                    // finds, which need not be this one.
                    var building = Elsewhere(main).SelectMany(p => p.getAllCardsAsList()).First(c => !c.MetaData.ContainsKey("Special"));
                    var armory = Move(main, building.Name, 1, hand)[0];

                    // an Airship takes from the scrap pile: with the scrap pile empty it is not played
                    GameDriver.Click(game.UnrealEstate, airship);
                    // Checked without running a frame: a refused play leaves the state, the input
                    // and the hand as they were.
                    Assert.Equal(GameStates.PlayerTurn, main.GamesState);
                    Assert.False(main.PauseInput);
                    Assert.Contains(airship, hand.getAllCardsAsList());

                    // a building scores only against the same buildings in the scrap pile
                    Move(main, Elsewhere(main).SelectMany(p => p.getAllCardsAsList()).First(c => !c.MetaData.ContainsKey("Special") && c.Name != armory.Name).Name, 1, scrap);
                    GameDriver.Click(game.UnrealEstate, armory);
                    Assert.Equal(GameStates.PlayerTurn, main.GamesState);
                    Assert.False(main.PauseInput);
                    Assert.Contains(armory, hand.getAllCardsAsList());
                }
            }
        });

        [Fact]
        public void ACardTakenWithThievesGuildLeavesNoSelectionAndTheAisSpecialDraftPlaysOn() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                var (game, main) = LocalPlayersTurn(home);
                using (game)
                {
                    // In a two-player game this is the only other player; emptying its hand, the
                    // board and the scrap pile leaves the two Magic Shops as the only cards a
                    // steal can take.
                    var ai = main.Players.First(p => p != main.LocalPlayer);
                    var propBoard = main.Table.GetPile("PropBoard");
                    ai.handReference.ClearPile();
                    propBoard.ClearPile();
                    main.Table.GetPile("Scrap").ClearPile();
                    var pair = Move(main, "MagicShop", 2, ai.handReference);
                    var thievesGuild = Move(main, "ThievesGuild", 1, propBoard)[0];
                    var fairyHouse = Move(main, "FairyHouse", 1, propBoard)[0];

                    // the local player drafts Thieves Guild and takes one of the AI's Magic Shops
                    GameDriver.Click(game.UnrealEstate, thievesGuild);
                    // PlayLocalTurn answers the Thieves Guild choice with the first card in
                    // another player's hand; the wait ends once either Magic Shop reaches the
                    // local hand.
                    RunUntil(game, () => main.LocalPlayer.handReference.getAllCardsAsList().Intersect(pair).Any(),
                        () => GameDriver.PlayLocalTurn(game.UnrealEstate));
                    Assert.DoesNotContain(ai.handReference.getAllCardsAsList(), c => c.Selected);

                    // the AI drafts the Fairy House and plays it (the local player discards for it), and its turn ends
                    RunUntil(game, () => main.PlayerTurnQueue.Count > 0 && main.PlayerTurnQueue.Peek() == ai);
                    // Runs through the AI's whole turn; PlayLocalTurn discards the first local
                    // hand card whenever the game is discarding.
                    RunUntil(game, () => main.PlayerTurnQueue.Count == 0 || main.PlayerTurnQueue.Peek() != ai,
                        () => GameDriver.PlayLocalTurn(game.UnrealEstate));
                    Assert.DoesNotContain(fairyHouse, propBoard.getAllCardsAsList());
                    // Exactly one of the pair remains, so the stolen card did not go back.
                    Assert.Single(ai.handReference.getAllCardsAsList(), c => c.Name == "MagicShop");
                }
            }
        });

        [Fact]
        public void AnEmptyDeckMakesTheNextRoundTheLastAndThenTheGameEnds() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                var (game, main) = LocalPlayersTurn(home);
                using (game)
                {
                    // With the deck empty from the first turn, the game must pass through
                    // LastCardPlays before the EndGame screen appears.
                    main.Table.GetPile("Deck").ClearPile();
                    bool lastCardPlays = false;
                    RunUntil(game, () => game.UnrealEstate.Screens.GetScreen("EndGame") != null, () =>
                    {
                        // |= keeps the flag once it is set, since LastCardPlays may last only some
                        // frames.
                        lastCardPlays |= main.GamesState == GameStates.LastCardPlays;
                        GameDriver.PlayLocalTurn(game.UnrealEstate);
                    });
                    Assert.True(lastCardPlays);
                }
            }
        });
    }
}
