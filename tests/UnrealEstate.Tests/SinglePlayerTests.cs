/*
 * Plays a whole easy two-player single-player game on the shared game thread. It presses through
 * the main menu, then runs frames and lets GameDriver play each local turn until the EndGame
 * screen appears. Along the way it counts score screens and keeps each player's latest score, then
 * compares the EndGame labels with those scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaNo.JaldeBex.GUI.Controls;
using UnrealEstate.Screens;
using Xunit;

namespace UnrealEstate.Tests
{
    public class SinglePlayerTests
    {
        [Fact]
        public void TwoPlayerGameRunsFromTheDealToTheEndWithConsistentScores() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var game = home.StartGame())
                {
                    var unrealEstate = game.UnrealEstate;
                    var menu = unrealEstate.Screens.GetScreen("MainMenu");
                    GameDriver.Press(menu, "SinglePlayer");
                    GameDriver.Press(menu, "EasyButton");
                    GameDriver.Press(menu, "2Player");
                    var main = (MainGame)unrealEstate.GameScreen;

                    var finalScores = new Dictionary<string, int>();
                    var scoreScreens = 0;
                    var seenScoreScreen = false;
                    // An 8-minute limit; if it passes, the failure message names the game state
                    // and sub-state that never advanced.
                    var deadline = DateTime.Now.AddMinutes(8);
                    while (unrealEstate.Screens.GetScreen("EndGame") == null)
                    {
                        Assert.True(DateTime.Now < deadline, "stuck in " + main.GamesState + "/" + main.GameStateProcessor.subState);
                        game.RunOneFrame();
                        GameDriver.PlayLocalTurn(unrealEstate);
                        bool scoreScreen = unrealEstate.Screens.GetScreen("Score") != null;
                        // Counts only a frame where Score appears after a frame without it, so one
                        // screen shown over many frames counts once.
                        if (scoreScreen && !seenScoreScreen)
                            scoreScreens++;
                        seenScoreScreen = scoreScreen;
                        // Scores are read only while EndGame is absent, so the kept values are
                        // those of the last frame before it appeared.
                        if (unrealEstate.Screens.GetScreen("EndGame") == null)
                            foreach (var player in main.Players)
                                finalScores[player.Name] = player.Score;
                        System.Threading.Thread.Sleep(5);
                    }

                    var endGame = unrealEstate.Screens.GetScreen("EndGame");
                    var lines = endGame.Elements.OfType<TextLabel>().Select(l => l.Text).ToList();
                    Assert.True(scoreScreens > 0);
                    // the EndGame screen lists every player with the score the scoreboard showed, best first
                    var expected = finalScores.OrderByDescending(s => s.Value).Select(s => s.Key + " " + s.Value).ToList();
                    // Each label loses everything up to its first space, so a label such as "X
                    // Tester 120" compares as "Tester 120".
                    Assert.Equal(expected, lines.Select(l => l.Substring(l.IndexOf(' ') + 1).Trim()).ToList());
                }
            }
        });
    }
}
