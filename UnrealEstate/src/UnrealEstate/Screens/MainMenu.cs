/*
 * Runs the title screen: an animated parallax backdrop, plus a small button menu that configures
 * the shared MainGame screen and then hands control to it. The constructor creates that MainGame
 * and stores it in Game.GameScreen, so every later menu step writes straight onto the instance the
 * game will run. Update drives a state machine that sweeps the background layers left and right,
 * at speeds set by their layer numbers, while a ship sprite drifts and shrinks across them. The
 * buttons move through three sets: single or multiplayer, AI level, and player count. Each setup
 * method removes the previous set's buttons by name before adding its own, and a player-count
 * choice swaps this screen out for the game.
 */
using System;
using System.Collections.Generic;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using UnrealEstate.StateHandling;

namespace UnrealEstate.Screens
{
    public class MainMenu : Screen
    {
        /// <summary>
        /// Owning game. Its WidthMultiplier and HeightMultiplier scale every position and size on
        /// this screen, and its GameScreen holds the MainGame being configured.
        /// </summary>
        private readonly UnrealEstateGame Game;

        /// <summary>
        /// Identity of the ship entity. Update checks it so the ship moves on its own path instead
        /// of scrolling with the background.
        /// </summary>
        private readonly Guid shipId;

        /// <summary>
        /// Direct reference to the same ship entity, so Update can reset its scale and position
        /// while the loop is visiting a different layer.
        /// </summary>
        private readonly JaldeBex.Rendering.Entity ship;

        /// <summary>
        /// Current phase of the background sweep. It starts moving left, and Update loops it
        /// through decelerate, accelerate the other way, and move.
        /// </summary>
        private MainMenuState State = MainMenuState.MovingLeft;

        /// <summary>
        /// AI difficulty picked on the level buttons. It is copied into MainGame only when a
        /// single-player game starts, and stays Normal if no level was chosen.
        /// </summary>
        private AILevel aiLevel = AILevel.Normal;

        /// <summary>
        /// Fraction of full background speed, ramped down toward 0 and back up toward 1 during the
        /// decelerating and accelerating phases. It is not clamped, so it ends slightly past 0 or 1
        /// when the state flips.
        /// </summary>
        private float velocityMultiplier = 1f;

        /// <summary>
        /// Builds the backdrop entities and creates the MainGame that the menu callbacks configure
        /// later.
        /// </summary>
        public MainMenu(string name, UnrealEstateGame game)
            : base(name)
        {
            OverrideFocus = false;

            shipId = Guid.NewGuid();

            Game = game;
            // Each MainMenu creates a fresh MainGame and replaces any earlier Game.GameScreen. The
            // player-count callbacks later add this exact instance to the screen list.
            Game.GameScreen = new MainGame("MainGame", game, game.PhotonHandler);

            #region Art

            // The sky sits on layer 100, so Update's parallax factor is (100 - 100) / 100 = 0. It
            // never scrolls and never trips the sweep's position thresholds.
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Sky_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        100,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );

            // The ship starts off to the left at -400 scaled pixels and is flipped horizontally.
            // It is kept in the ship field as well as in the list.
            ship = new JaldeBex.Rendering.Entity
                        (
                            shipId,
                            "Ship",
                            JaldeBex.Rendering.ImageType.Texture2D,
                            new Vector2(-400 * Game.WidthMultiplier, 0f),
                            0f,
                            100f,
                            new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                            SpriteEffects.FlipHorizontally,
                            Color.White,
                            true
                        );
            LayeredEntityList.Add(ship);

            // Layers 1 to 5 use layer numbers 90 down to 50, so their parallax factors run from
            // 0.1 to 0.5. Layer_5_MainMenu therefore scrolls five times as fast as
            // Layer_1_MainMenu.
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Layer_1_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        90,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Layer_2_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        80,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Layer_3_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        70,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Layer_4_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        60,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Layer_5_MainMenu",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(-100 * Game.WidthMultiplier, 0),
                        0f,
                        50,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );
            // The logo sits at x = 750 scaled pixels on layer 10. It is the only backdrop entity
            // constructed with false as its final flag; every other one passes true.
            LayeredEntityList.Add(
                new JaldeBex.Rendering.Entity
                    (
                        Guid.NewGuid(),
                        "Logo",
                        JaldeBex.Rendering.ImageType.Texture2D,
                        new Vector2(750 * Game.WidthMultiplier, 0),
                        0f,
                        10,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        false
                    )
                );

            #endregion
        }

        /// <summary>
        /// The menu always opens on the single/multiplayer choice.
        /// </summary>
        public override void NavigationSetup()
        {
            SetupRegularButtons();
        }

        #region Interface Methods

        /// <summary>
        /// Advances the backdrop once per frame, then lets the base Screen handle input. Each
        /// non-ship dynamic entity moves by velocity × velocityMultiplier × elapsed seconds × its
        /// parallax factor. The state check runs inside the same loop, so it runs once per moving
        /// entity. The speed ramp therefore advances that many times per frame, and a state change
        /// made at one entity already applies to the checks of the entities after it.
        /// </summary>
        public override void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> currentGestures, bool doGestures)
        {
            // Set the velocity for the entities depending on the state.
            Vector2 velocity = new Vector2(0, 0);
            // Accelerating and decelerating phases use the full velocity of their direction; only
            // velocityMultiplier scales it. When DeceleratingLeft hands over to AcceleratingRight,
            // the sign flips to +20 while the multiplier is just below 0, so the first frames
            // still drift slightly left.
            switch (State)
            {
                case MainMenuState.MovingLeft:
                case MainMenuState.AcceleratingLeft:
                case MainMenuState.DeceleratingLeft:
                    velocity = new Vector2(-20, 0);
                    break;
                case MainMenuState.MovingRight:
                case MainMenuState.AcceleratingRight:
                case MainMenuState.DeceleratingRight:
                    velocity = new Vector2(20, 0);
                    break;
            }

            // Go through all of the entities in the layered entity list.
            foreach (var entity in LayeredEntityList)
            {
                // The ship doesn't need to act like the background.
                if (entity.ID == shipId)
                {
                    // The ship moves right 50 and down 10 scaled pixels per second in every state,
                    // and the speed ramp does not affect it. Over a 16 ms frame at multiplier 1
                    // that is 0.8 by 0.16 pixels. ElapsedGameTime.Milliseconds is the
                    // whole-millisecond component, divided by 1000 to get seconds.
                    entity.Position += new Vector2(50 * Game.WidthMultiplier,
                                                   10 * Game.HeightMultiplier)
                                     * (time.ElapsedGameTime.Milliseconds / 1000f);
                    // Scale shrinks by 0.025 × the size multiplier per second. From its starting
                    // scale of 1 × multiplier it reaches zero after 40 seconds and then goes
                    // negative. The DeceleratingRight branch uses that negative scale as its cue
                    // to reset the ship.
                    entity.Scale -= 0.025f * (time.ElapsedGameTime.Milliseconds / 1000f)
                                  * new Vector2(Game.WidthMultiplier, Game.HeightMultiplier);
                    // Skipping here bypasses both the parallax move and the state checks, so the
                    // ship never drives the state machine.
                    continue;
                }

                // Only move entities which are dynamic.
                if (!entity.Dynamic)
                    continue;

                // Set the distance each layer moves relative to how far back it is.
                float multiplier = (100 - entity.Layer) / 100f;

                // Move the entities based on their layer and the current velocity.
                entity.Position += (velocity * velocityMultiplier) * (time.ElapsedGameTime.Milliseconds / 1000f) * multiplier;

                // Find the state.
                switch (State)
                {
                    // Accelerating phases raise the multiplier by 0.01 per second for each moving
                    // entity. Once it passes 1, the sweep settles into the steady move in the same
                    // direction.
                    case MainMenuState.AcceleratingLeft:
                        {
                            // Accelerate and then switch.
                            velocityMultiplier += 0.01f * (time.ElapsedGameTime.Milliseconds / 1000f);
                            if (velocityMultiplier > 1)
                                State = MainMenuState.MovingLeft;

                            break;
                        }
                    case MainMenuState.AcceleratingRight:
                        {
                            // Accelerate and then switch.
                            velocityMultiplier += 0.01f * (time.ElapsedGameTime.Milliseconds / 1000f);
                            if (velocityMultiplier > 1)
                                State = MainMenuState.MovingRight;

                            break;
                        }
                    // Decelerating phases lower the multiplier at the same rate, and once it drops
                    // below 0 the direction reverses. With a single moving entity, the ramp from 1
                    // to 0 would take 100 seconds; each extra moving entity shortens it
                    // proportionally.
                    case MainMenuState.DeceleratingLeft:
                        {
                            // Decelerate and then switch.
                            velocityMultiplier -= 0.01f * (time.ElapsedGameTime.Milliseconds / 1000f);
                            if (velocityMultiplier < 0)
                                State = MainMenuState.AcceleratingRight;

                            break;
                        }
                    // This is the only place the ship is reset. It happens when the layer being
                    // iterated, not the ship, has X between -105 and -95, and the ship's scale has
                    // gone negative. These two bounds are not multiplied by WidthMultiplier,
                    // unlike the other thresholds.
                    case MainMenuState.DeceleratingRight:
                        {
                            // Decelerate and then switch.
                            velocityMultiplier -= 0.01f * (time.ElapsedGameTime.Milliseconds / 1000f);
                            if (velocityMultiplier < 0)
                                State = MainMenuState.AcceleratingLeft;

                            // Also change the ship's direction back to the left if it's going off the screen.
                            if (entity.Position.X > -105 &&
                                entity.Position.X < -95 &&
                                ship.Scale.X < 0)
                            {
                                // Resetting both fields restarts the ship's 40-second shrink and
                                // its rightward drift from -300 scaled pixels, to the right of its
                                // -400 starting point.
                                ship.Scale = new Vector2(1 * Game.WidthMultiplier,
                                                         1 * Game.HeightMultiplier);
                                ship.Position = new Vector2(-300 * Game.WidthMultiplier,
                                                            0);
                            }
                            break;
                        }
                    // Any moving layer passing -150 scaled pixels starts the slowdown. All layers
                    // start at -100 scaled pixels, so with width multiplier 1, Layer_5_MainMenu
                    // gets there first. It moves 20 × 0.5 = 10 pixels per second and covers the 50
                    // pixels in 5 seconds.
                    case MainMenuState.MovingLeft:
                        {
                            if (entity.Position.X < -150 * Game.WidthMultiplier)
                                State = MainMenuState.DeceleratingLeft;
                            break;
                        }
                    // Mirror of the left case: the first layer to pass -50 scaled pixels while
                    // moving right starts the rightward slowdown.
                    case MainMenuState.MovingRight:
                        {
                            if (entity.Position.X > -50 * Game.WidthMultiplier)
                                State = MainMenuState.DeceleratingRight;

                            break;
                        }
                }
            }

            // Only do gestures if we are running on a phone.
            base.Update(time, inputs, currentGestures, Game.AndroidBuild || Game.IosBuild);
        }

        #endregion

        #region Callback Methods

        /// <summary>
        /// Overrides the base handler with an empty body, so an advance interaction on this screen
        /// has no effect.
        /// </summary>
        public override void Advance_Interact(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Marks the shared MainGame as single-player, then switches to the AI level buttons.
        /// SetupPlayerChoiceButtons and SetupRegularButtons later read this flag to know which
        /// buttons to remove.
        /// </summary>
        public void SinglePlayer_Interact(object sender, EventArgs e)
        {
            ((MainGame)Game.GameScreen).Multiplayer = false;
            SetupAiLevelChoiceButtons();

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        /// <summary>
        /// This handler is attached only on Windows builds, the only place the ExitGame button is
        /// created.
        /// </summary>
        public void ExitGame_Interact(object sender, EventArgs e)
        {
            Game.ExitGame();

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        /// <summary>
        /// Marks MainGame as multiplayer and skips the AI level step, going straight to the
        /// player-count buttons. The flag tells SetupPlayerChoiceButtons to remove the
        /// single/multiplayer pair.
        /// </summary>
        public void MultiplayerGame_Interact(object sender, EventArgs e)
        {
            ((MainGame)Game.GameScreen).Multiplayer = true;
            SetupPlayerChoiceButtons();

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        #endregion

        #region Button Setup

        /// <summary>
        /// This sets up the buttons on the screen for the initial choice between single and multiplayer.
        /// </summary>
        private void SetupRegularButtons()
        {
            // Remove the other ones if they are there.
            RemoveElementByName("2Player");
            RemoveElementByName("3Player");
            RemoveElementByName("4Player");
            RemoveElementByName("Back");

            // AI level buttons exist only on the single-player path, so they are removed only when
            // MainGame is not multiplayer. The player-count buttons and Back are removed every
            // time, because either of the other sets may be showing.
            if (!((MainGame)Game.GameScreen).Multiplayer)
            {
                RemoveElementByName("EasyButton");
                RemoveElementByName("NormalButton");
                RemoveElementByName("HardButton");
            }

            #region Buttons

            // Create the buttons and add them to the screen.
            Button singlePlayer = AddElement<Button>(new Button
                                                 (
                                                     "SinglePlayer",
                                                     new Vector2(1030 * Game.WidthMultiplier, 350 * Game.HeightMultiplier),
                                                     Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("SinglePlayer"),
                                                     Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("SinglePlayer_Selected"),
                                                     this,
                                                     new Vector2(1f),
                                                     Game.WidthMultiplier,
                                                     Game.HeightMultiplier));
            // SinglePlayer is highlighted when this set appears. AddElement results are
            // null-checked before use.
            if (singlePlayer != null)
                singlePlayer.State = ElementState.Selected;

            Button multiplayer = AddElement<Button>(new Button
                                                (
                                                    "MultiPlayer",
                                                    new Vector2(1030 * Game.WidthMultiplier, 450 * Game.HeightMultiplier),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MultiPlayer"),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MultiPlayer_Selected"),
                                                    this,
                                                    new Vector2(1f),
                                                    Game.WidthMultiplier,
                                                    Game.HeightMultiplier));

            #endregion

            #region Button callbacks

            if (singlePlayer != null)
                singlePlayer.Interact += SinglePlayer_Interact;

            if (multiplayer != null)
                multiplayer.Interact += MultiplayerGame_Interact;

            #endregion

            // Exiting is only offered on a PC.
            if (Game.WindowsBuild)
            {
                // Exit sits at y = 550 under the two choices and joins a three-button loop. Up
                // from SinglePlayer and down from MultiPlayer both reach it; from Exit, down
                // returns to SinglePlayer and up to MultiPlayer.
                Button exitGame = AddElement<Button>(new Button
                                                 (
                                                     "ExitGame",
                                                     new Vector2(1030 * Game.WidthMultiplier, 550 * Game.HeightMultiplier),
                                                     Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("ExitButton"),
                                                     Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("ExitButton_Selected"),
                                                     this,
                                                     new Vector2(1f),
                                                     Game.WidthMultiplier,
                                                     Game.HeightMultiplier));

                if (exitGame != null)
                {
                    exitGame.Interact += ExitGame_Interact;
                    singlePlayer.AddSibling("ExitGame", Direction.Up);
                    multiplayer.AddSibling("ExitGame", Direction.Down);
                    exitGame.AddSibling("SinglePlayer", Direction.Down);
                    exitGame.AddSibling("MultiPlayer", Direction.Up);
                }
            }

            // These links apply on every build: SinglePlayer down to MultiPlayer, and MultiPlayer
            // up to SinglePlayer.
            if (singlePlayer != null) singlePlayer.AddSibling("MultiPlayer", Direction.Down);
            if (multiplayer != null) multiplayer.AddSibling("SinglePlayer", Direction.Up);

            // Phone builds have no Exit button, so the two choices wrap into each other: up from
            // SinglePlayer and down from MultiPlayer reach the other button.
            if (Game.AndroidBuild || Game.IosBuild)
            {
                if (singlePlayer != null) singlePlayer.AddSibling("MultiPlayer", Direction.Up);
                if (multiplayer != null) multiplayer.AddSibling("SinglePlayer", Direction.Down);
            }
        }

        /// <summary>
        /// This sets up the buttons on the screen for the choice of how many 
        /// players will be in the game.
        /// </summary>
        private void SetupPlayerChoiceButtons()
        {
            // Remove the other ones if they are there.
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                // In multiplayer, the previous set is the single/multiplayer pair. In
                // single-player it is the AI level set, whose Back button is also removed before a
                // new one is added below.
                RemoveElementByName("SinglePlayer");
                RemoveElementByName("MultiPlayer");
            }
            else
            {
                RemoveElementByName("EasyButton");
                RemoveElementByName("NormalButton");
                RemoveElementByName("HardButton");
                RemoveElementByName("Back");
            }

            // ExitGame is created only on Windows builds, so it is removed only there.
            if (Game.WindowsBuild)
            {
                RemoveElementByName("ExitGame");
            }

            #region Buttons

            // Create the buttons and add them to the screen.
            Button twoPlayer = AddElement<Button>(new Button
                                                (
                                                    "2Player",
                                                    new Vector2(1030 * Game.WidthMultiplier, 350 * Game.HeightMultiplier),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("2Player"),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("2Player_Selected"),
                                                    this,
                                                    new Vector2(1f),
                                                    Game.WidthMultiplier,
                                                    Game.HeightMultiplier));
            // 2Player starts highlighted. The four buttons are stacked 100 scaled pixels apart,
            // from y = 350 to 650.
            if (twoPlayer != null)
                twoPlayer.State = ElementState.Selected;

            Button threePlayer = AddElement<Button>(new Button
                                                (
                                                    "3Player",
                                                    new Vector2(1030 * Game.WidthMultiplier, 450 * Game.HeightMultiplier),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("3Player"),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("3Player_Selected"),
                                                    this,
                                                    new Vector2(1f),
                                                    Game.WidthMultiplier,
                                                    Game.HeightMultiplier));

            Button fourPlayer = AddElement<Button>(new Button
                                               (
                                                   "4Player",
                                                   new Vector2(1030 * Game.WidthMultiplier, 550 * Game.HeightMultiplier),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("4Player"),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("4Player_Selected"),
                                                   this,
                                                   new Vector2(1f),
                                                   Game.WidthMultiplier,
                                                   Game.HeightMultiplier));

            // This Back also calls GoBack_Interact, which returns to the single/multiplayer choice
            // rather than the AI level set, even on the single-player path.
            Button goBack = AddElement<Button>(new Button
                                               (
                                                   "Back",
                                                   new Vector2(1030 * Game.WidthMultiplier, 650 * Game.HeightMultiplier),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Back"),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Back_Selected"),
                                                   this,
                                                   new Vector2(1f),
                                                   Game.WidthMultiplier,
                                                   Game.HeightMultiplier));

            #endregion

            #region Button callbacks

            if (twoPlayer != null)
                twoPlayer.Interact += TwoPlayer_Interact;

            if (threePlayer != null)
                threePlayer.Interact += ThreePlayer_Interact;

            if (fourPlayer != null)
                fourPlayer.Interact += FourPlayer_Interact;

            if (goBack != null)
                goBack.Interact += GoBack_Interact;

            #endregion

            // The four buttons form a vertical loop. Down runs 2Player, 3Player, 4Player, Back and
            // wraps to 2Player; Up runs the reverse.
            if (twoPlayer != null)
            {
                twoPlayer.AddSibling("3Player", Direction.Down);
                twoPlayer.AddSibling("Back", Direction.Up);

                threePlayer.AddSibling("4Player", Direction.Down);
                threePlayer.AddSibling("2Player", Direction.Up);

                fourPlayer.AddSibling("Back", Direction.Down);
                fourPlayer.AddSibling("3Player", Direction.Up);

                goBack.AddSibling("2Player", Direction.Down);
                goBack.AddSibling("4Player", Direction.Up);
            }
        }

        /// <summary>
        /// Replaces the single/multiplayer buttons with Easy, Normal, Hard and Back; it is reached
        /// only from SinglePlayer_Interact. Each level button records aiLevel and moves on to the
        /// player-count buttons.
        /// </summary>
        private void SetupAiLevelChoiceButtons()
        {
            RemoveElementByName("SinglePlayer");
            RemoveElementByName("MultiPlayer");

            if (Game.WindowsBuild)
            {
                RemoveElementByName("ExitGame");
            }

            #region Buttons

            // Create the buttons and add them to the screen.
            Button easyButton = AddElement<Button>(new Button
                                               (
                                                   "EasyButton",
                                                   new Vector2(1030 * Game.WidthMultiplier, 350 * Game.HeightMultiplier),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("EasyButton"),
                                                   Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("EasyButton"),
                                                   this,
                                                   new Vector2(1f),
                                                   Game.WidthMultiplier,
                                                   Game.HeightMultiplier));
            // Easy starts highlighted. The three level buttons pass one sprite frame as both their
            // normal and selected image, unlike the Back button below.
            if (easyButton != null)
                easyButton.State = ElementState.Selected;

            Button normalButton = AddElement<Button>(new Button
                                                (
                                                    "NormalButton",
                                                    new Vector2(1030 * Game.WidthMultiplier, 450 * Game.HeightMultiplier),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("NormalButton"),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("NormalButton"),
                                                    this,
                                                    new Vector2(1f),
                                                    Game.WidthMultiplier,
                                                    Game.HeightMultiplier));

            Button hardButton = AddElement<Button>(new Button
                                                (
                                                    "HardButton",
                                                    new Vector2(1030 * Game.WidthMultiplier, 550 * Game.HeightMultiplier),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("HardButton"),
                                                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("HardButton"),
                                                    this,
                                                    new Vector2(1f),
                                                    Game.WidthMultiplier,
                                                    Game.HeightMultiplier));

            Button goBack = AddElement<Button>(new Button
                                           (
                                               "Back",
                                               new Vector2(1030 * Game.WidthMultiplier, 650 * Game.HeightMultiplier),
                                               Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Back"),
                                               Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Back_Selected"),
                                               this,
                                               new Vector2(1f),
                                               Game.WidthMultiplier,
                                               Game.HeightMultiplier));

            #endregion

            #region Button callbacks

            if (easyButton != null)
                easyButton.Interact += EasyButton_Interact;

            if (normalButton != null)
                normalButton.Interact += NormalButton_Interact;

            if (hardButton != null)
                hardButton.Interact += HardButton_Interact;

            if (goBack != null)
                goBack.Interact += GoBack_Interact;

            #endregion

            // Same vertical loop as the player-count set. Down runs Easy, Normal, Hard, Back and
            // wraps to Easy; Up runs the reverse.
            if (easyButton != null)
            {
                easyButton.AddSibling("NormalButton", Direction.Down);
                easyButton.AddSibling("Back", Direction.Up);

                normalButton.AddSibling("HardButton", Direction.Down);
                normalButton.AddSibling("EasyButton", Direction.Up);

                hardButton.AddSibling("Back", Direction.Down);
                hardButton.AddSibling("NormalButton", Direction.Up);

                goBack.AddSibling("EasyButton", Direction.Down);
                goBack.AddSibling("HardButton", Direction.Up);
            }
        }

        /// <summary>
        /// The three level handlers differ only in the AILevel they store. None of them plays the
        /// click sound, and all move on to the player-count buttons with Multiplayer still false.
        /// </summary>
        private void HardButton_Interact(object sender, EventArgs e)
        {
            aiLevel = AILevel.Hard;
            SetupPlayerChoiceButtons();
        }

        private void NormalButton_Interact(object sender, EventArgs e)
        {
            aiLevel = AILevel.Normal;
            SetupPlayerChoiceButtons();
        }

        private void EasyButton_Interact(object sender, EventArgs e)
        {
            aiLevel = AILevel.Easy;
            SetupPlayerChoiceButtons();
        }

        #endregion

        #region Button Callbacks

        /// <summary>
        /// This method sets up the game to be a two player game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TwoPlayer_Interact(object sender, EventArgs e)
        {
            // Go to the game screen and remove this one.
            Game.Screens.RemoveScreen("MainMenu");

            ((MainGame)Game.GameScreen).GameType = GameType.TwoPlayer;

            // Multiplayer was set by the first menu choice. Only the single-player branch copies
            // aiLevel, so a multiplayer game keeps whatever AiLevel MainGame already had.
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                // We are going to be connecting to the photon server.
                ((MainGame)Game.GameScreen).GamesState = GameStates.PhotonConnection;
            }
            else
            {
                // We aren't going to be connecting to the photon server.
                // Lets go ahead and diverge to the singleplayer setup state.
                ((MainGame)Game.GameScreen).AiLevel = aiLevel;
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeSingleplayerGame;
            }

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            // Adds the same MainGame created in this screen's constructor, carrying the GameType,
            // state and mode set above. MainMenu itself was removed by name at the start of the
            // handler.
            Game.Screens.AddScreen(Game.GameScreen, false);
        }

        /// <summary>
        /// This method sets up the game to be a three player game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ThreePlayer_Interact(object sender, EventArgs e)
        {
            // Go to the game screen and remove this one.
            Game.Screens.RemoveScreen("MainMenu");

            ((MainGame)Game.GameScreen).GameType = GameType.ThreePlayer;

            // Same sequence as TwoPlayer_Interact, with GameType.ThreePlayer; the mode decides
            // between connecting and single-player setup.
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                // We are going to be connecting to the photon server.
                ((MainGame)Game.GameScreen).GamesState = GameStates.PhotonConnection;
            }
            else
            {
                // We aren't going to be connecting to the photon server.
                // Lets go ahead and diverge to the singleplayer setup state.
                ((MainGame)Game.GameScreen).AiLevel = aiLevel;
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeSingleplayerGame;
            }

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            Game.Screens.AddScreen(Game.GameScreen, false);
        }

        /// <summary>
        /// This method sets up the game to be a four player game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FourPlayer_Interact(object sender, EventArgs e)
        {
            // Go to the game screen and remove this one.
            Game.Screens.RemoveScreen("MainMenu");

            ((MainGame)Game.GameScreen).GameType = GameType.FourPlayer;

            // Same sequence again, with GameType.FourPlayer.
            if (((MainGame)Game.GameScreen).Multiplayer)
            {
                // We are going to be connecting to the photon server.
                ((MainGame)Game.GameScreen).GamesState = GameStates.PhotonConnection;
            }
            else
            {
                // We aren't going to be connecting to the photon server.
                // Lets go ahead and diverge to the singleplayer setup state.
                ((MainGame)Game.GameScreen).AiLevel = aiLevel;
                ((MainGame)Game.GameScreen).GamesState = GameStates.InitializeSingleplayerGame;
            }

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            Game.Screens.AddScreen(Game.GameScreen, false);
        }

        /// <summary>
        /// This method goes back to the single and multiplayer setup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GoBack_Interact(object sender, EventArgs e)
        {
            // Always returns to the first button set. SetupRegularButtons uses the Multiplayer
            // flag to decide whether the AI level buttons must also be cleared.
            SetupRegularButtons();

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        #endregion
    }
}
