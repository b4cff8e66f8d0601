/*
 * Desktop entry point: Main runs a MonoGame Game that loads the saved configuration once its
 * graphics device exists and builds UnrealEstateGame on it. Each frame it forwards Update and
 * Draw, saves the configuration when the game raises its Save flag, and switches full screen when
 * the static Windowed setting changes. It saves again on exit.
 */
using System;
using Microsoft.Xna.Framework;
using UnrealEstate.Configs;
using UnrealEstate.Networking;

namespace UnrealEstate
{
    /// <summary>
    /// The desktop host: creates UnrealEstateGame on MonoGame's Game and forwards Update and Draw to it.
    /// </summary>
    public class DesktopGame : Game
    {
        private readonly GraphicsDeviceManager graphics;
        /// <summary>
        /// Null until first applied, then the Windowed value last pushed to the graphics device, so
        /// Update reapplies it only when it changes.
        /// </summary>
        private bool? windowed;

        public UnrealEstateGame UnrealEstate { get; private set; }

        public DesktopGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        /// <summary>
        /// Runs once the GraphicsDevice exists, which CreateUnrealEstate hands to the game.
        /// </summary>
        protected override void LoadContent()
        {
            var configs = new Configurations();
            configs.Load();
            UnrealEstate = CreateUnrealEstate(configs);
            ApplyWindowed();
        }

        /// <summary>
        /// Creates the game on this host with the given configuration, loaded and showing its first screens.
        /// </summary>
        public UnrealEstateGame CreateUnrealEstate(Configurations configs)
        {
            // The game is sized from the 1280x720 back buffer set in the constructor.
            var game = new UnrealEstateGame(this, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight, Content, GraphicsDevice, new TitleContainerFileIO());
            game.Configs = configs;
            game.PhotonHandler = new PhotonHandler(game);
            game.WindowsBuild = true;
            // WindowsBuild is set on every desktop run, so on Linux both flags are true.
            game.LinuxBuild = OperatingSystem.IsLinux();
            game.LoadContent();
            game.AddEnterNameScreen();
            return game;
        }

        protected override void Update(GameTime gameTime)
        {
            UnrealEstate.Update(gameTime);
            if (UnrealEstate.Save)
            {
                UnrealEstate.Configs.Save();
                // Cleared after saving, so one request writes the configuration once.
                UnrealEstate.Save = false;
            }
            if (windowed != UnrealEstateGame.Windowed)
                ApplyWindowed();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            UnrealEstate.Draw(gameTime);
            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            // UnrealEstate is still null if the window closes before LoadContent has run.
            UnrealEstate?.Configs.Save();
            base.OnExiting(sender, args);
        }

        private void ApplyWindowed()
        {
            windowed = UnrealEstateGame.Windowed;
            graphics.IsFullScreen = !UnrealEstateGame.Windowed;
            graphics.ApplyChanges();
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            using (var game = new DesktopGame())
                game.Run();
        }
    }
}
