using System;
using System.Linq;
using Microsoft.Xna.Framework;
using UnrealEstate.Configs;
using UnrealEstate.Screens;
using Xunit;

namespace UnrealEstate.Tests
{
    public class MultiplayerTests
    {
        private static UnrealEstateGame SecondPlayer(DesktopGame host, TestHome home)
        {
            var configs = new Configurations { FilePath = System.IO.Path.Combine(home.Path, "second.txt") };
            configs.Add("PlayerID", Guid.NewGuid().ToString());
            configs.Add("PlayerName", "Bert");
            configs.Add("InstructionsRead", "true");
            configs.Add("PlaySounds", "false");
            // the second game is only updated, never drawn: the host keeps drawing the first with its own batch
            var render = JallaNo.JaldeBex.Content.ContentCache.SpriteRender;
            var second = host.CreateUnrealEstate(configs);
            JallaNo.JaldeBex.Content.ContentCache.SpriteRender = render;
            return second;
        }

        private static void ChooseMultiplayer(UnrealEstateGame game)
        {
            var menu = game.Screens.GetScreen("MainMenu");
            GameDriver.Press(menu, "MultiPlayer");
            GameDriver.Press(menu, "2Player");
        }

        private static void RunUntil(DesktopGame host, UnrealEstateGame second, Func<bool> done, string what, int seconds = 60)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            // the second game is updated once a host frame, with the time that frame really took
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var lastFrame = TimeSpan.Zero;
            while (!done())
            {
                var now = clock.Elapsed;
                var time = new GameTime(now, now - lastFrame);
                lastFrame = now;
                Assert.True(DateTime.Now < deadline, "timed out waiting for " + what + ": " + Describe(host.UnrealEstate) + " / " + Describe(second));
                host.RunOneFrame();
                second?.Update(time);
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string Describe(UnrealEstateGame game)
        {
            if (game == null)
                return "";
            var main = (MainGame)game.GameScreen;
            return main.GamesState + " " + main.GameStateProcessor.subState + " acks " + string.Join(",", main.WaitingForAcksFrom) + " " + main.DebugText;
        }

        private static string Table(MainGame main)
        {
            var piles = main.Players.Select(p => p.Name + ":" + p.Score + "[" + string.Join(",", p.handReference.getAllCardsAsList().Select(c => c.CardId).OrderBy(c => c)) + "]");
            var scrap = main.Table.GetPile("Scrap").getAllCardsAsList().Select(c => c.CardId).OrderBy(c => c);
            return string.Join(" ", piles) + " scrap[" + string.Join(",", scrap) + "]";
        }

        private static bool Settled(MainGame main)
        {
            return main.GamesState == GameStates.PlayerTurn && main.GameStateProcessor.subState == SubStates.SetCardAnimation
                && main.WaitingForAcksFrom.Count == 0 && main.PlayerTurnQueue.Count > 0;
        }

        [Fact]
        public void TwoClientsMeetInOneRoomPlayTheSameGameAndStartARematch() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Anna", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var host = home.StartGame())
                {
                    var first = host.UnrealEstate;
                    var firstMain = (MainGame)first.GameScreen;
                    UnrealEstateGame second = null;
                    try
                    {
                    ChooseMultiplayer(first);
                    RunUntil(host, null, () => firstMain.MultiplayerLobbyText.Contains("Number Of Players - 1"), "the first client to wait in its room");
                    Assert.Equal(GameStates.WaitForOtherPlayers, firstMain.GamesState);

                    second = SecondPlayer(host, home);
                    var secondMain = (MainGame)second.GameScreen;
                    ChooseMultiplayer(second);
                    RunUntil(host, second, () => firstMain.Players.Count == 2 && secondMain.Players.Count == 2
                        && firstMain.GamesState == GameStates.PlayerTurn && secondMain.GamesState == GameStates.PlayerTurn, "both games to start");

                    Assert.Equal(2, first.PhotonHandler.TotalPlayersInRoom());
                    Assert.NotEqual(first.PhotonHandler.IsMaster(), second.PhotonHandler.IsMaster());
                    Assert.Equal(firstMain.GameSeed, secondMain.GameSeed);
                    Assert.Equal(firstMain.PlayerOrder, secondMain.PlayerOrder);
                    Assert.Equal(firstMain.Players.Select(p => p.ID), secondMain.Players.Select(p => p.ID));

                    // both players draft; whenever both tables have settled on the same turn they must be the same
                    int compared = 0;
                    bool resent = false;
                    RunUntil(host, second, () =>
                    {
                        if (Settled(firstMain) && Settled(secondMain) && firstMain.PlayerTurnQueue.Peek().ID == secondMain.PlayerTurnQueue.Peek().ID
                            && firstMain.RoundCount == secondMain.RoundCount)
                        {
                            Assert.Equal(Table(firstMain), Table(secondMain));
                            compared++;
                            if (!resent && firstMain.LastMessageIdSent != Guid.Empty)
                            {   // the resend of a play already applied must not be applied again
                                first.PhotonHandler.RaiseEventToOthers(92, firstMain.CardPlayedMessages[firstMain.LastMessageIdSent].ToMessage(), true);
                                resent = true;
                            }
                        }
                        GameDriver.PlayLocalTurn(first);
                        GameDriver.PlayLocalTurn(second);
                        return first.Screens.GetScreen("EndGame") != null && second.Screens.GetScreen("EndGame") != null;
                    }, "the end of the game", 600);
                    Assert.True(resent);
                    Assert.True(compared > 5);

                    GameDriver.Press(first.Screens.GetScreen("EndGame"), "PlayAgain");
                    GameDriver.Press(second.Screens.GetScreen("EndGame"), "PlayAgain");
                    RunUntil(host, second, () => firstMain.GamesState == GameStates.PlayerTurn && secondMain.GamesState == GameStates.PlayerTurn,
                        "the rematch to start");
                    Assert.Equal(firstMain.GameSeed, secondMain.GameSeed);
                    Assert.Equal(Table(firstMain), Table(secondMain));
                    }
                    finally
                    {   // the stand-in's rooms outlive a test: leave them
                        first.PhotonHandler.LeaveRoom();
                        second?.PhotonHandler.LeaveRoom();
                    }
                }
            }
        });

        [Fact]
        public void ClientAloneLeavesItsRoomAfterThirtySeconds() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Anna", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var host = home.StartGame())
                {
                    var first = host.UnrealEstate;
                    var main = (MainGame)first.GameScreen;
                    try
                    {
                    ChooseMultiplayer(first);
                    RunUntil(host, null, () => main.GamesState == GameStates.WaitForOtherPlayers, "the room");
                    Assert.True(first.PhotonHandler.InRoom());

                    main.GameStateProcessor.timer = DateTime.Now.AddSeconds(-31);
                    RunUntil(host, null, () => !first.PhotonHandler.InRoom(), "the client to leave");
                    // and it starts over: connects, finds no room, makes one and waits again
                    RunUntil(host, null, () => main.GamesState == GameStates.WaitForOtherPlayers, "the client to wait again");
                    Assert.Equal(1, first.PhotonHandler.TotalPlayersInRoom());
                    }
                    finally
                    {
                        first.PhotonHandler.LeaveRoom();
                    }
                }
            }
        });
    }
}
