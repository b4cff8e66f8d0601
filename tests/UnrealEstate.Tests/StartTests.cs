using System;
using System.IO;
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
    }
}
