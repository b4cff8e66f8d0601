/*
 * Starts the game under a private HOME and checks first-start behaviour: a saved configuration
 * skips the name and instructions screens, typed keys become the saved name, and the sound option
 * turns on. Keys are injected by editing MonoGame's static list of pressed keys between frames.
 * Every test runs on the shared game thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using UnrealEstate.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnrealEstate.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainMenuComesUpWithTheSavedNameAndSettings() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");

                using (var game = home.StartGame())
                {
                    var unrealEstate = game.UnrealEstate;
                    Assert.Equal("Tester", unrealEstate.PlayerName);
                    Assert.NotNull(unrealEstate.Screens.GetScreen("MainMenu"));
                    Assert.Null(unrealEstate.Screens.GetScreen("EnterName"));
                    Assert.Null(unrealEstate.Screens.GetScreen("HaveYouPlayed"));
                    Assert.False(unrealEstate.PlaySounds);
                    Assert.True(UnrealEstateGame.Windowed);
                    Assert.IsType<MainGame>(unrealEstate.GameScreen);
                }
            }
        });

        // The keys held down, as the game's window takes them from the keyboard
        private static readonly List<Keys> keysDown = (List<Keys>)typeof(Keyboard)
            .GetField("_keys", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Holds the key for one frame and releases it for the next, so the game sees it go down
        /// and then up.
        /// </summary>
        private static void Type(DesktopGame game, Keys key)
        {
            keysDown.Add(key);
            game.RunOneFrame();
            keysDown.Remove(key);
            game.RunOneFrame();
        }

        [Fact]
        public void OnTheFirstStartTheNameTypedIsSaved() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            using (var game = home.StartGame())
            {
                // With no configuration written, the game opens EnterName. B, E, Escape, N must
                // come out as "ben": Escape adds nothing and the letters arrive in lower case.
                var enterName = game.UnrealEstate.Screens.GetScreen("EnterName");
                foreach (var key in new[] { Keys.B, Keys.E, Keys.Escape, Keys.N })
                    Type(game, key);
                GameDriver.Press(enterName, "OK");
                game.RunOneFrame();

                Assert.Equal("ben", game.UnrealEstate.PlayerName);
                // The name must also reach Configurations.txt under the test HOME.
                Assert.Contains("PlayerName=ben", File.ReadAllLines(home.ConfigFile));
            }
        });

        [Fact]
        public void OptionsTurnTheSoundOnAndKeepTheirButtonsInPlace() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var game = home.StartGame())
                {
                    var options = game.UnrealEstate.Screens.GetScreen("Options");
                    GameDriver.Press(options, "OptionsGear");
                    // The gear opens the options, which show the inactive sound icon. Pressing
                    // that icon must turn sound on and swap in the active one.
                    GameDriver.Press(options, "SoundIcon_Inactive");
                    game.RunOneFrame();

                    Assert.True(game.UnrealEstate.PlaySounds);
                    Assert.Contains(options.Elements, e => e.Name == "SoundIcon_Active");
                    // After the swap, the IndexRef values must still run 0, 1, 2 … in element
                    // order.
                    Assert.Equal(Enumerable.Range(0, options.Elements.Count), options.Elements.Select(e => e.IndexRef));
                }
            }
        });
    }
}
