/*
 * Plays two clients against a PhotonServer started inside the test process. The first client is a
 * DesktopGame started from a TestHome. The second is built by the host's CreateUnrealEstate with
 * its own config file and is updated once for each host frame inside RunUntil. Most tests bring
 * both clients into the same first turn, move the same card ids on both tables, play through
 * GameDriver, and compare the tables with Table wherever Settled holds on both. Other tests leave
 * the room, stop the server or resend a message, and check how the remaining client recovers.
 */
using System;
using System.Linq;
using JallaNo.Spoke.FieldObjects;
using JallaNo.Spoke.MasterObjects;
using Microsoft.Xna.Framework;
using UnrealEstate.Configs;
using UnrealEstate.Screens;
using Xunit;

namespace UnrealEstate.Tests
{
    public class MultiplayerTests
    {
        // The stand-in server that the games' Photon clients reach, as a player starts it, on a port of its own
        private static PhotonServer.PhotonServer StartServer()
        {
            var server = new PhotonServer.PhotonServer(0);
            // Each server started publishes its address this way, so a server started later in a
            // test replaces the earlier one in the variable.
            Environment.SetEnvironmentVariable("UNREAL_ESTATE_SERVER", server.Address);
            return server;
        }

        // Runs the test with the server started and Anna's game started as Main starts it
        private static void WithServerAndFirstGame(Action<PhotonServer.PhotonServer, TestHome, DesktopGame> test) => GameThread.Run(() =>
        {
            // The usings dispose in reverse order: the host game first, then the TestHome, and the
            // server last.
            using (var server = StartServer())
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Anna", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var host = home.StartGame())
                    test(server, home, host);
            }
        });

        private static UnrealEstateGame SecondPlayer(DesktopGame host, TestHome home)
        {
            var configs = new Configurations { FilePath = System.IO.Path.Combine(home.Path, "second.txt") };
            // Each call gives the second client a fresh PlayerID, so the two players never share
            // an id.
            configs.Add("PlayerID", Guid.NewGuid().ToString());
            configs.Add("PlayerName", "Bert");
            configs.Add("InstructionsRead", "true");
            configs.Add("PlaySounds", "false");
            // the second game is only updated, never drawn: the host keeps drawing the first with its own batch
            var render = JallaNo.JaldeBex.Content.ContentCache.SpriteRender;
            // Whatever CreateUnrealEstate leaves in the shared ContentCache.SpriteRender is
            // overwritten with the host's value on the next line.
            var second = host.CreateUnrealEstate(configs);
            JallaNo.JaldeBex.Content.ContentCache.SpriteRender = render;
            return second;
        }

        /// <summary>
        /// Unlike the single-player start, no difficulty button is pressed.
        /// </summary>
        private static void ChooseMultiplayer(UnrealEstateGame game)
        {
            var menu = game.Screens.GetScreen("MainMenu");
            GameDriver.Press(menu, "MultiPlayer");
            GameDriver.Press(menu, "2Player");
        }

        // The first game waits in its room, the second joins it, and both start playing (eachFrame runs on both games)
        private static UnrealEstateGame StartTwoPlayerGame(DesktopGame host, TestHome home, Action<UnrealEstateGame> eachFrame = null)
        {
            var firstMain = (MainGame)host.UnrealEstate.GameScreen;
            ChooseMultiplayer(host.UnrealEstate);
            // The second client is created only after the first is waiting in its room.
            RunUntil(host, null, () => firstMain.GamesState == GameStates.WaitForOtherPlayers, "the first client's room");
            var second = SecondPlayer(host, home);
            var secondMain = (MainGame)second.GameScreen;
            ChooseMultiplayer(second);
            // After each frame, eachFrame is called for the host first, then for the second game.
            RunUntil(host, second, () => Settled(firstMain) && Settled(secondMain), "both games to start", 60, () =>
            {
                eachFrame?.Invoke(host.UnrealEstate);
                eachFrame?.Invoke(second);
            });
            return second;
        }

        /// <summary>
        /// A null second runs the host alone. done is checked before each frame, so no frame runs
        /// if it already holds.
        /// </summary>
        private static void RunUntil(DesktopGame host, UnrealEstateGame second, Func<bool> done, string what, int seconds = 60, Action eachFrame = null)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            // the second game is updated once a host frame, with the time that frame really took
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var lastFrame = TimeSpan.Zero;
            while (!done())
            {
                var now = clock.Elapsed;
                // GameTime gets the total time since the wait began and the time since the
                // previous iteration. An iteration at 0.050 s after one at 0.038 s passes 50 ms
                // total and 12 ms elapsed. The first iteration measures its elapsed time from
                // zero.
                var time = new GameTime(now, now - lastFrame);
                lastFrame = now;
                Assert.True(DateTime.Now < deadline, "timed out waiting for " + what + ": " + Describe(host.UnrealEstate) + " / " + Describe(second));
                host.RunOneFrame();
                // The second game gets the same GameTime right after the host's frame; Draw is
                // never called for it.
                second?.Update(time);
                eachFrame?.Invoke();
                // Iterations are spaced at least 10 ms apart, so a 60-second deadline allows at
                // most about 6000 frames.
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string Describe(UnrealEstateGame game)
        {
            // An empty string lets a timeout message show the host's state when only the host
            // runs.
            if (game == null)
                return "";
            var main = (MainGame)game.GameScreen;
            return main.GamesState + " " + main.GameStateProcessor.subState + " acks " + string.Join(",", main.WaitingForAcksFrom) + " " + main.DebugText;
        }

        private static string Table(MainGame main)
        {
            // Each player's name, score and hand card ids are sorted by id, so tables holding the
            // same cards in a different order give the same string. The deck and the board are
            // left out.
            var piles = main.Players.Select(p => p.Name + ":" + p.Score + "[" + string.Join(",", p.handReference.getAllCardsAsList().Select(c => c.CardId).OrderBy(c => c)) + "]");
            var scrap = main.Table.GetPile("Scrap").getAllCardsAsList().Select(c => c.CardId).OrderBy(c => c);
            return string.Join(" ", piles) + " scrap[" + string.Join(",", scrap) + "]";
        }

        private static bool Settled(MainGame main)
        {
            // Once this holds, the turn queue is non-empty, so callers may Peek it.
            return main.GamesState == GameStates.PlayerTurn && main.GameStateProcessor.subState == SubStates.SetCardAnimation
                && main.WaitingForAcksFrom.Count == 0 && main.PlayerTurnQueue.Count > 0;
        }

        [Fact]
        public void TwoClientsMeetInOneRoomPlayTheSameGameAndStartARematch() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var firstMain = (MainGame)first.GameScreen;
            ChooseMultiplayer(first);
            // The lobby text reports one player while the first client is alone in its room.
            RunUntil(host, null, () => firstMain.MultiplayerLobbyText.Contains("Number Of Players - 1"), "the first client to wait in its room");
            Assert.Equal(GameStates.WaitForOtherPlayers, firstMain.GamesState);

            var second = SecondPlayer(host, home);
            var secondMain = (MainGame)second.GameScreen;
            ChooseMultiplayer(second);
            RunUntil(host, second, () => firstMain.Players.Count == 2 && secondMain.Players.Count == 2
                && firstMain.GamesState == GameStates.PlayerTurn && secondMain.GamesState == GameStates.PlayerTurn, "both games to start");

            Assert.Equal(2, first.PhotonHandler.TotalPlayersInRoom());
            // Comparing two bools: exactly one of the two clients is master.
            Assert.NotEqual(first.PhotonHandler.IsMaster(), second.PhotonHandler.IsMaster());
            // Both clients must agree on the seed, the player order and the player ids before any
            // card is drafted.
            Assert.Equal(firstMain.GameSeed, secondMain.GameSeed);
            Assert.Equal(firstMain.PlayerOrder, secondMain.PlayerOrder);
            Assert.Equal(firstMain.Players.Select(p => p.ID), secondMain.Players.Select(p => p.ID));

            // both players draft; whenever both tables have settled on the same turn they must be the same
            int compared = 0;
            bool resent = false;
            RunUntil(host, second, () =>
            {
                // Tables are compared only when both are at rest on the same player's turn in the
                // same round; at other times one client may be ahead of the other.
                if (Settled(firstMain) && Settled(secondMain) && firstMain.PlayerTurnQueue.Peek().ID == secondMain.PlayerTurnQueue.Peek().ID
                    && firstMain.RoundCount == secondMain.RoundCount)
                {
                    Assert.Equal(Table(firstMain), Table(secondMain));
                    compared++;
                    // Guid.Empty means the first client has sent no play yet. Once it has, its
                    // last play is raised to the other client again, a single time.
                    if (!resent && firstMain.LastMessageIdSent != Guid.Empty)
                    {   // the resend of a play already applied must not be applied again
                        // The message is looked up by id in CardPlayedMessages and sent again. The
                        // table comparisons that follow show it was not applied twice.
                        first.PhotonHandler.RaiseEventToOthers(92, firstMain.CardPlayedMessages[firstMain.LastMessageIdSent].ToMessage(), true);
                        resent = true;
                    }
                }
                // Each call returns at once unless its game is waiting for its local player.
                GameDriver.PlayLocalTurn(first);
                GameDriver.PlayLocalTurn(second);
                return first.Screens.GetScreen("EndGame") != null && second.Screens.GetScreen("EndGame") != null;
            }, "the end of the game", 600);
            Assert.True(resent);
            // The game must have produced more than five agreeing comparisons.
            Assert.True(compared > 5);

            GameDriver.Press(first.Screens.GetScreen("EndGame"), "PlayAgain");
            GameDriver.Press(second.Screens.GetScreen("EndGame"), "PlayAgain");
            RunUntil(host, second, () => firstMain.GamesState == GameStates.PlayerTurn && secondMain.GamesState == GameStates.PlayerTurn,
                "the rematch to start");
            // The rematch keeps a shared seed and starts both clients from identical tables.
            Assert.Equal(firstMain.GameSeed, secondMain.GameSeed);
            Assert.Equal(Table(firstMain), Table(secondMain));
        });

        [Fact]
        public void AClickWhileTheFirstRoundIsDealtIsNotTakenAndBothTablesStayAlike() => WithServerAndFirstGame((server, home, host) =>
        {
            // the start player clicks the proposal board each frame while its table deals the first round
            int clicks = 0;
            var second = StartTwoPlayerGame(host, home, game =>
            {
                var main = (MainGame)game.GameScreen;
                // Only the client whose local player heads the queue clicks, on each frame it is
                // in StartRound.
                if (main.GamesState == GameStates.StartRound && main.PlayerTurnQueue.Count > 0 && main.PlayerTurnQueue.Peek() == main.LocalPlayer)
                {
                    // MouseClick passes the click on only under the conditions it checks, so
                    // clicks counts attempts, not clicks taken.
                    GameDriver.MouseClick(game, main.Table.GetPile("PropBoard").getAllCardsAsList()[0]);
                    clicks++;
                }
            });
            var firstMain = (MainGame)host.UnrealEstate.GameScreen;
            var secondMain = (MainGame)second.GameScreen;
            Assert.True(clicks > 0);
            Assert.Equal(firstMain.PlayerTurnQueue.Peek().ID, secondMain.PlayerTurnQueue.Peek().ID);
            Assert.Equal(firstMain.RoundCount, secondMain.RoundCount);
            // The agreement shows no click made during StartRound changed either table.
            Assert.Equal(Table(firstMain), Table(secondMain));
        });

        [Fact]
        public void AClientThatLeavesIsPlayedByTheAiAndALostServerEndsTheGameAndTheWaitInTheLobby() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var firstMain = (MainGame)first.GameScreen;
            // After leaving, the second client is never updated again: every later wait passes
            // null for it.
            StartTwoPlayerGame(host, home).PhotonHandler.LeaveRoom();

            // the second player's connection closed: the first table hands its player to the AI, which plays its turn
            var leaver = firstMain.Players.Single(p => p != firstMain.LocalPlayer);
            RunUntil(host, null, () => first.Screens.GetScreen("AiTakeOver") != null, "the AI to take over");
            Assert.Equal(PlayerType.AI, leaver.Type);
            // PlayLocalTurn keeps the first client's own turns moving until the leaver's turn
            // comes.
            RunUntil(host, null, () => firstMain.PlayerTurnQueue.Count > 0 && firstMain.PlayerTurnQueue.Peek() == leaver,
                "the leaver's turn", 120, () => GameDriver.PlayLocalTurn(first));
            // No driver call here, so the leaver's turn can only be played by the AI.
            RunUntil(host, null, () => firstMain.PlayerTurnQueue.Count == 0 || firstMain.PlayerTurnQueue.Peek() != leaver,
                "the AI to play the leaver's turn", 120);

            // the server stops: the game says the connection is lost and goes back to the main menu
            server.Dispose();
            RunUntil(host, null, () => first.Screens.GetScreen("Disconnect") != null, "the lost connection");
            Assert.NotNull(first.Screens.GetScreen("MainMenu"));

            // a server lost while the player waits in its room ends the wait the same way, with no lobby panel left
            GameDriver.Press(first.Screens.GetScreen("Disconnect"), "OK");
            // The new server publishes its own address and the client waits in a room on it.
            // Leaving the using block stops that server while the client is still in the lobby.
            using (StartServer())
            {
                ChooseMultiplayer(first);
                RunUntil(host, null, () => ((MainGame)first.GameScreen).GamesState == GameStates.WaitForOtherPlayers, "the room");
            }
            RunUntil(host, null, () => first.Screens.GetScreen("Disconnect") != null, "the connection lost in the lobby");
            // No Lobby screen may remain after the connection is lost there.
            Assert.Null(first.Screens.GetScreen("Lobby"));
        });

        // Moves the cards with these ids into the pile, as the same move on every table
        private static void Move(MainGame main, string pileName, params string[] cardIds)
        {
            // Ids are looked up on each table separately, so one id list moves the matching card
            // on every table, from whichever pile holds it.
            foreach (var id in cardIds)
            {
                var card = CardById(main, id);
                card.ParentPile.RemoveCards(card, false);
                card.Selected = false;
                main.Table.GetPile(pileName).AddCard(card);
            }
        }

        private static Card CardById(MainGame main, string id)
        {
            // First throws if no pile on this table holds the id.
            return main.Table.Piles.Values.SelectMany(p => p.getAllCardsAsList()).First(c => c.CardId == id);
        }

        [Fact]
        public void AStealAndADiscardFromAPairLeaveBothTablesAlike() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var second = StartTwoPlayerGame(host, home);
            var firstMain = (MainGame)first.GameScreen;
            var secondMain = (MainGame)second.GameScreen;
            // The player whose turn it is steals; it is found from the first client's queue and
            // mapped to the client that plays it.
            var (thief, victim) = firstMain.PlayerTurnQueue.Peek() == firstMain.LocalPlayer ? (first, second) : (second, first);
            var thiefMain = (MainGame)thief.GameScreen;
            var victimMain = (MainGame)victim.GameScreen;

            // the same cards moved on both tables: the thief holds a pair, Thieves Guild and a Fairy House wait on the board
            var thiefHand = thiefMain.LocalPlayer.handReference;
            // The pair comes from outside the board and from a name with two or more copies. No
            // card of that name may be in any player's hand, so the thief ends up holding the only
            // two.
            var pair = thiefMain.Table.Piles.Values.Where(p => p.Name != "PropBoard").SelectMany(p => p.getAllCardsAsList())
                .Where(c => !c.MetaData.ContainsKey("Special") && !firstMain.Players.Any(pl => pl.handReference.Cards.ContainsKey(c.Name)))
                .GroupBy(c => c.Name).First(g => g.Count() >= 2).Take(2).Select(c => c.CardId).ToArray();
            var thievesGuild = thiefMain.Table.Piles.Values.SelectMany(p => p.getAllCardsAsList()).First(c => c.Name == "ThievesGuild").CardId;
            var fairyHouse = thiefMain.Table.Piles.Values.SelectMany(p => p.getAllCardsAsList()).First(c => c.Name == "FairyHouse").CardId;
            // Making the same moves on both tables keeps them alike before anything is played.
            foreach (var main in new[] { firstMain, secondMain })
            {
                Move(main, thiefHand.Name, pair);
                Move(main, "PropBoard", thievesGuild, fairyHouse);
            }

            // the thief takes a card from the victim's hand, which stays face up on the victim's own table
            int handSize = thiefHand.getAllCardsAsList().Count;
            GameDriver.Click(thief, CardById(thiefMain, thievesGuild));
            RunUntil(host, second, () => thiefHand.getAllCardsAsList().Count > handSize, "the steal", 60, () => GameDriver.PlayLocalTurn(thief));
            RunUntil(host, second, () => Settled(firstMain) && Settled(secondMain) && victimMain.PlayerTurnQueue.Peek() == victimMain.LocalPlayer, "the victim's turn");
            Assert.Equal(Table(firstMain), Table(secondMain));
            // Every card left in the victim's hand stays FrontFacing on its own table.
            Assert.All(victimMain.LocalPlayer.handReference.getAllCardsAsList(), c => Assert.True(c.FrontFacing));

            // the victim drafts the Fairy House; the thief clicks the second card of its pair to discard
            GameDriver.Click(victim, CardById(victimMain, fairyHouse));
            RunUntil(host, second, () => thiefMain.GamesState == GameStates.Discarding, "the discard");
            // While discarding, Click selects and then discards the second card of the pair.
            GameDriver.Click(thief, CardById(thiefMain, pair[1]));
            RunUntil(host, second, () => Settled(firstMain) && Settled(secondMain)
                && firstMain.PlayerTurnQueue.Peek().ID == secondMain.PlayerTurnQueue.Peek().ID, "the next turn");
            Assert.Equal(Table(firstMain), Table(secondMain));
            Assert.Single(thiefHand.getAllCardsAsList(), c => pair.Contains(c.CardId));
        });

        [Fact]
        public void ATrollBridgePlayedOnAnotherPlayersTurnTakesItsPointsOnBothTables() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var second = StartTwoPlayerGame(host, home);
            var firstMain = (MainGame)first.GameScreen;
            var secondMain = (MainGame)second.GameScreen;
            // The Troll Bridge goes to the player whose turn it is not.
            var troll = firstMain.PlayerTurnQueue.Peek() == firstMain.LocalPlayer ? second : first;
            var trollMain = (MainGame)troll.GameScreen;

            // on both tables the player whose turn it is has just scored 10, and the other holds a Troll Bridge
            var trollBridge = trollMain.Table.Piles.Values.SelectMany(p => p.getAllCardsAsList()).First(c => c.Name == "TrollBridge").CardId;
            foreach (var main in new[] { firstMain, secondMain })
            {
                // Each table has its own LocalPlayer, so the holder is found on each table by the
                // troll's id.
                Move(main, main.PlayerIndexer.GetPlayerById(trollMain.LocalPlayer.ID).handReference.Name, trollBridge);
                // Both tables get the same ten points and the same last scorer.
                main.PlayerTurnQueue.Peek().Score += 10;
                main.GameStateProcessor.LastPointsScored = 10;
                main.GameStateProcessor.LastPlayerScored = main.PlayerTurnQueue.Peek().ID;
            }

            // MouseClick lets a Troll Bridge through even when it is not the clicker's turn.
            GameDriver.MouseClick(troll, CardById(trollMain, trollBridge));
            Assert.Equal(GameStates.TrollBridge, trollMain.GamesState);
            RunUntil(host, second, () => Settled(firstMain) && Settled(secondMain) && trollMain.Table.GetPile("SpecialCard").getAllCardsAsList().Count == 0,
                "the Troll Bridge on both tables", 30);
            Assert.Equal(Table(firstMain), Table(secondMain));
            // With 10 last points scored, the troll's score ends at 5.
            Assert.Equal(5, trollMain.LocalPlayer.Score);

            // the Troll Bridge comes again, as a resend does when its ack was lost: it is acked again, not played again
            var otherMain = trollMain == firstMain ? secondMain : firstMain;
            // Re-adding the other client's id makes the troll wait for an ack again. The wait ends
            // only when the resent message is acked, and equal tables after that show it was not
            // played twice.
            trollMain.WaitingForAcksFrom.Add(otherMain.LocalPlayer.ID.ToString());
            troll.PhotonHandler.RaiseEventToOthers(UnrealEstate_Android.PhotonNetworking.Events.TrollBridgeActivated,
                trollMain.CardPlayedMessages.Values.Single(m => m.CardId == trollBridge).ToMessage(), true);
            RunUntil(host, second, () => trollMain.WaitingForAcksFrom.Count == 0, "the ack of the resent Troll Bridge", 10);
            Assert.Equal(Table(firstMain), Table(secondMain));
        });

        [Fact]
        public void CreateAndJoinRoomLeavesTheClientInTheRoomItMade() => WithServerAndFirstGame((server, home, host) =>
        {
            var handler = (UnrealEstate.Networking.PhotonHandler)host.UnrealEstate.PhotonHandler;
            // The handler is pumped with Update by hand, outside the game's frames, until it
            // reaches the master server.
            Assert.True(handler.CallConnect());
            // One ten-second deadline covers both loops. Neither loop asserts, so a timeout shows
            // up in the asserts that follow them.
            var deadline = DateTime.Now.AddSeconds(10);
            while (handler.State != ExitGames.Client.Photon.LoadBalancing.ClientState.ConnectedToMaster && DateTime.Now < deadline)
                handler.Update();

            Assert.True(handler.CreateAndJoinRoom(null, 2));
            while (!handler.InRoom() && DateTime.Now < deadline)
                handler.Update();
            // The client is the only player in the room it made.
            Assert.Equal(1, handler.TotalPlayersInRoom());
        });

        // A player whose every random choice is the highest it can make
        private class HighestChoice : Random
        {
            /// <summary>
            /// Sample always returns 0.99, which is below 1.0. A call like Next(3) that scales it
            /// gives (int)(0.99 × 3) = 2, the last index.
            /// </summary>
            protected override double Sample() => 0.99;
        }

        [Fact]
        public void AnOgreTentWhosePlayerLeavesIsFinishedByTheAiWithTheCardTheScrapPileScores() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var second = StartTwoPlayerGame(host, home);
            var firstMain = (MainGame)first.GameScreen;
            var secondMain = (MainGame)second.GameScreen;
            // The player whose turn it is plays the Ogre Tent and then leaves; the other client
            // stays.
            var (leaver, stayer) = firstMain.PlayerTurnQueue.Peek() == firstMain.LocalPlayer ? (first, second) : (second, first);
            var leaverMain = (MainGame)leaver.GameScreen;
            var stayerMain = (MainGame)stayer.GameScreen;

            // on both tables the leaver holds an Ogre Tent and the scrap pile scores only the middle of three board cards
            var ogreTent = leaverMain.Table.Piles.Values.SelectMany(p => p.getAllCardsAsList()).First(c => c.Name == "OgreTent").CardId;
            // Three names are taken from the deck only, each with two or more copies, so each
            // group has one card for the board and a different one left over.
            var buildings = leaverMain.Table.Piles.Values.Where(p => p.Name == "Deck").SelectMany(p => p.getAllCardsAsList())
                .Where(c => !c.MetaData.ContainsKey("Special")).GroupBy(c => c.Name).Where(g => g.Count() >= 2).Take(3).ToArray();
            var board = buildings.Select(g => g.First().CardId).ToArray();
            foreach (var main in new[] { firstMain, secondMain })
            {
                main.Table.GetPile("PropBoard").ClearPile();
                main.Table.GetPile("Scrap").ClearPile();
                Move(main, main.PlayerIndexer.GetPlayerById(leaverMain.LocalPlayer.ID).handReference.Name, ogreTent);
                Move(main, "PropBoard", board);
                foreach (var id in board)
                    CardById(main, id).FrontFacing = true; // face up, as the deal lays them
                // The last card of the middle group is a second copy of board[1], so only that
                // board card has a match in the scrap pile.
                Move(main, "Scrap", buildings[1].Last().CardId);
            }
            var leaverOnStayersTable = stayerMain.PlayerIndexer.GetPlayerById(leaverMain.LocalPlayer.ID);
            // The fixed choices are set on the stayer's copy of the leaver, the player the AI
            // takes over on that table.
            leaverOnStayersTable.rand = new HighestChoice();

            GameDriver.Click(leaver, CardById(leaverMain, ogreTent));
            RunUntil(host, second, () => stayerMain.GamesState == GameStates.OgreTent
                && stayerMain.GameStateProcessor.subState == SubStates.WaitForPlayerToPullFromProp, "the Ogre Tent on the other table");
            leaver.PhotonHandler.LeaveRoom();
            // The second game is updated only if it is the stayer; when the host stays, the leaver
            // is not run at all.
            RunUntil(host, stayer == second ? second : null, () => stayerMain.GamesState != GameStates.OgreTent, "the AI to finish the Ogre Tent", 60);
            // Only board[1] is gone: the card taken is the one the scrap pile scores, not the
            // highest of the three choices. The Ogre Tent id is filtered out in case it lies on
            // the board.
            Assert.Equal(new[] { board[0], board[2] }, stayerMain.Table.GetPile("PropBoard").getAllCardsAsList().Select(c => c.CardId).Where(id => id != ogreTent));
            Assert.True(leaverOnStayersTable.Score > 0);
        });

        [Fact]
        public void ClientAloneLeavesItsRoomAfterThirtySeconds() => WithServerAndFirstGame((server, home, host) =>
        {
            var first = host.UnrealEstate;
            var main = (MainGame)first.GameScreen;
            ChooseMultiplayer(first);
            RunUntil(host, null, () => main.GamesState == GameStates.WaitForOtherPlayers, "the room");
            Assert.True(first.PhotonHandler.InRoom());

            // Moving timer 31 seconds back takes the wait past thirty seconds at once.
            main.GameStateProcessor.timer = DateTime.Now.AddSeconds(-31);
            RunUntil(host, null, () => !first.PhotonHandler.InRoom(), "the client to leave");
            // and it starts over: connects, finds no room, makes one and waits again
            RunUntil(host, null, () => main.GamesState == GameStates.WaitForOtherPlayers, "the client to wait again");
            // Back to one player: the client is alone again in a room of its own.
            Assert.Equal(1, first.PhotonHandler.TotalPlayersInRoom());
        });
    }
}
