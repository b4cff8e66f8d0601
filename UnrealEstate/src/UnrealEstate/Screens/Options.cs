/*
 * Runs an options overlay that starts as a single gear button and, when the gear is clicked,
 * switches to a popup menu with a close button, instructions, either exit-to-main-menu or rename,
 * a sound toggle and, on Windows builds, a windowed toggle. Opening the menu blocks input on every
 * other screen, and closing it unblocks them all. The sound and windowed handlers change the game
 * setting at once and record it in Game.Configs, but they only raise a flag. Update then rebuilds
 * the matching button on the next frame. setupRegularButtons and setupMenu tear down and rebuild
 * the element set by name, so each state change goes through one of them.
 */
using System;
using System.Collections.Generic;
using JallaNo.JaldeBex.GUI;
using Microsoft.Xna.Framework;
using JaldeBex.Rendering;
using JallaNo.JaldeBex.GUI.Controls;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


namespace UnrealEstate.Screens
{
    /// <summary>
    /// Gear means only the gear button is showing, and Menu means the popup is open; Gear_Interact
    /// and XButton_Interact switch between them.
    /// </summary>
    enum OptionsState
    {
        Gear, Menu
    }

    class Options : Screen
    {
        private float YPositionOfIcons;
        private float YPositionOfIconsRowTwo;

        /// <summary>
        /// Set by SoundsActive_Interact or Muted_Interact; Update reads it, clears it and swaps the
        /// sound button to match Game.PlaySounds.
        /// </summary>
        private bool toggledSound = false;
        /// <summary>
        /// Set by the windowed handlers; Update reads it, clears it and swaps the windowed button
        /// to match UnrealEstateGame.Windowed.
        /// </summary>
        private bool toggledWindowed = false;
        /// <summary>
        /// Recomputed on every setupMenu call: it is true unless a screen named "MainMenu" is
        /// currently in the screen list.
        /// </summary>
        private bool showExit;

        /// <summary>
        /// Supplies the width and height scale multipliers, the renderer cache for textures, sounds
        /// and songs, the screen manager and the config store.
        /// </summary>
        private UnrealEstateGame Game;
        public OptionsState screenState = OptionsState.Gear;

        public Options(string name, UnrealEstateGame game)
            : base(name)
        {
            this.Game = game;
            YPositionOfIcons = 310 * game.HeightMultiplier;
            YPositionOfIconsRowTwo = 410 * game.HeightMultiplier;
        }

        /// <summary>
        /// The screen starts in the Gear layout, with only the gear button.
        /// </summary>
        public override void NavigationSetup()
        {
            setupRegularButtons();
        }

        public override void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> currentGestures, bool doGestures)
        {
            // Example: with sound on, SoundIcon_Active shows at (640,400) scaled; a click sets
            // PlaySounds to false, and on the next Update this block replaces it with
            // SoundIcon_Inactive at the same spot.
            if (toggledSound)
            {
                toggledSound = false;
                // Both names are removed because the code does not track which of the two is
                // present.
                this.RemoveElementByName("SoundIcon_Active");
                this.RemoveElementByName("SoundIcon_Inactive");

                if (Game.PlaySounds)
                {
                    AddElement<Button>(new Button("SoundIcon_Active", new Vector2(640 * Game.WidthMultiplier, 400 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MuteButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MuteButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(SoundsActive_Interact);
                }
                else
                {
                    AddElement<Button>(new Button("SoundIcon_Inactive", new Vector2(640 * Game.WidthMultiplier, 400 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("UnMuteButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("UnMuteButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(Muted_Interact);
                }
            }

            // Reachable only after a windowed button was clicked, and those buttons are added only
            // on Windows builds.
            if (toggledWindowed)
            {
                toggledWindowed = false;
                this.RemoveElementByName("WindowedOnButton");
                this.RemoveElementByName("WindowedOffButton");

                if (UnrealEstateGame.Windowed)
                {
                    AddElement<Button>(new Button("WindowedOnButton", new Vector2(640 * Game.WidthMultiplier, 480 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOnButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOnButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(WindowedOnButton_Interact);
                }
                else
                {
                    AddElement<Button>(new Button("WindowedOffButton", new Vector2(640 * Game.WidthMultiplier, 480 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOffButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOffButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(WindowedOffButton_Interact);
                }
            }

            // The gesture flag passed to the base is chosen by build type (Android or iOS), not by
            // the doGestures argument.
            base.Update(time, inputs, currentGestures, Game.AndroidBuild || Game.IosBuild);
        }

        /// <summary>
        /// Opens the popup and blocks input on each other screen. Screens are matched by name, so
        /// this screen stays interactive.
        /// </summary>
        public void Gear_Interact(object sender, EventArgs e)
        {
            screenState = OptionsState.Menu;
            setupMenu();

            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();

            foreach (JallaNo.JaldeBex.GUI.Screen s in Game.Screens.GetScreenList())
            {
                if (s.Name != this.Name) s.InputBlocked = true;
            }
        }

        /// <summary>
        /// Closes the popup and unblocks input on every screen in the list, this one included.
        /// </summary>
        public void XButton_Interact(object sender, EventArgs e)
        {
            screenState = OptionsState.Gear;

            setupRegularButtons();

            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();

            foreach (JallaNo.JaldeBex.GUI.Screen s in Game.Screens.GetScreenList())
            {
                s.InputBlocked = false;
            
            }
        }

        /// <summary>
        /// Returns the screen to the Gear layout: it removes the popup background and every menu
        /// button by name, then adds the gear at (40,680) scaled.
        /// </summary>
        private void setupRegularButtons()
        {

            // Removes the popup background entity that setupMenu adds.
            LayeredEntityList.Clear();
            this.RemoveElementByName("XButton");
            this.RemoveElementByName("SoundIcon_Active");
            this.RemoveElementByName("SoundIcon_Inactive");
            this.RemoveElementByName("ExitGameIcon");
            this.RemoveElementByName("InstructionsIcon");
            this.RemoveElementByName("RenameButton");
            this.RemoveElementByName("WindowedOnButton");
            this.RemoveElementByName("WindowedOffButton");

            // The same frame is used for the normal and selected images, so the gear looks the
            // same when selected.
            AddElement<Button>(new Button("OptionsGear", new Vector2(40 * Game.WidthMultiplier, 680 * Game.HeightMultiplier),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Gear"),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("Gear"),
                this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(Gear_Interact);

        }

        /// <summary>
        /// Builds the popup in a column at x=640 scaled, with exit or rename at y=240, instructions
        /// at 320, sound at 400 and windowed at 480. The X button sits at (790,160), level with the
        /// background placed at (490,160).
        /// </summary>
        private void setupMenu()
        {
            // The gear is removed so it cannot be clicked again while the popup is open.
            this.RemoveElementByName("OptionsGear");

            // The popup background is drawn from the layered entity list rather than added as an
            // element, which is why setupRegularButtons clears that list.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), "PopupBackground1", ImageType.Texture2D, new Vector2(490 * Game.WidthMultiplier, 160 * Game.HeightMultiplier),
               0f, 100f, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
               SpriteEffects.None, Color.White, true));

            AddElement<Button>(new Button("XButton", new Vector2(790 * Game.WidthMultiplier, 160 * Game.HeightMultiplier),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("XButton"),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("XButton"),
                this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(XButton_Interact);

            // Exit to main menu is offered only when no MainMenu screen is present; otherwise the
            // rename button takes the same slot.
            showExit = true;

            foreach (JallaNo.JaldeBex.GUI.Screen i in Game.Screens.GetScreenList())
            {
                if (i.Name == "MainMenu")
                {
                    showExit = false;
                    break;
                }
            }

            AddElement<Button>(new Button("InstructionsIcon", new Vector2(640 * Game.WidthMultiplier, 320 * Game.HeightMultiplier),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("HowToPlayButton"),
                Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("HowToPlayButton_Selected"),
                this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(Instructions_Interact);

            if (showExit)
            {
                AddElement<Button>(new Button("ExitGameIcon", new Vector2(640 * Game.WidthMultiplier, 240 * Game.HeightMultiplier),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MainMenuButton"),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MainMenuButton_Selected"),
                    this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(ExitGame_Interact);
            }
            else
            {
                AddElement<Button>(new Button("RenameButton", new Vector2(640 * Game.WidthMultiplier, 240 * Game.HeightMultiplier),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("ChangeNameButton"),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("ChangeNameButton_Selected"),
                    this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(RenameButton_Interact);
            }
            
            // The sound button mirrors the current setting: SoundIcon_Active, wired to mute, when
            // sound is on, and SoundIcon_Inactive, wired to unmute, when it is off.
            if (Game.PlaySounds)
            {
                AddElement<Button>(new Button("SoundIcon_Active", new Vector2(640 * Game.WidthMultiplier, 400 * Game.HeightMultiplier),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MuteButton"),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("MuteButton_Selected"),
                    this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(SoundsActive_Interact);
            }
            else
            {
                AddElement<Button>(new Button("SoundIcon_Inactive", new Vector2(640 * Game.WidthMultiplier, 400 * Game.HeightMultiplier),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("UnMuteButton"),
                    Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("UnMuteButton_Selected"),
                    this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(Muted_Interact);
            }

            // The windowed toggle appears only on Windows builds, and the button shown reflects
            // the current Windowed flag.
            if (Game.WindowsBuild)
            {
                if (UnrealEstateGame.Windowed)
                {
                    AddElement<Button>(new Button("WindowedOnButton", new Vector2(640 * Game.WidthMultiplier, 480 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOnButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOnButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(WindowedOnButton_Interact);
                }
                else
                {
                    AddElement<Button>(new Button("WindowedOffButton", new Vector2(640 * Game.WidthMultiplier, 480 * Game.HeightMultiplier),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOffButton"),
                        Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("WindowedOffButton_Selected"),
                        this, new Vector2(0.6f), Game.WidthMultiplier, Game.HeightMultiplier)).Interact += new EventHandler(WindowedOffButton_Interact);
                }
            }
        }

        /// <summary>
        /// Shown while windowed; a click clears Windowed, records "false" under the "Windowed" key,
        /// and leaves the button swap to Update.
        /// </summary>
        private void WindowedOnButton_Interact(object sender, EventArgs e)
        {
            UnrealEstateGame.Windowed = false;
            Game.Configs.Add("Windowed", "false");
            toggledWindowed = true;
        }

        /// <summary>
        /// Shown while not windowed; a click sets Windowed, records "true", and leaves the button
        /// swap to Update.
        /// </summary>
        private void WindowedOffButton_Interact(object sender, EventArgs e)
        {
            UnrealEstateGame.Windowed = true;
            Game.Configs.Add("Windowed", "true");
            toggledWindowed = true;
        }

        /// <summary>
        /// Collapses the popup back to the gear and pushes an EnterName screen on top.
        /// </summary>
        private void RenameButton_Interact(object sender, EventArgs e)
        {
            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();

            setupRegularButtons();

            Game.Screens.AddScreen(new EnterName("EnterName", Game), false);
        }

        /// <summary>
        /// Turns sound off, records "false" under the "PlaySounds" key and stops the music.
        /// </summary>
        public void SoundsActive_Interact(object sender, EventArgs e)
        {

            Game.PlaySounds = false;
            Game.Configs.Add("PlaySounds", "false");
            toggledSound = true;
            MediaPlayer.Stop();

            // PlaySounds was set to false just above, so this check fails and muting plays no
            // click.
            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
        }

        /// <summary>
        /// Turns sound on, records "true" and starts "Music1". The click below plays because
        /// PlaySounds is now true.
        /// </summary>
        public void Muted_Interact(object sender, EventArgs e)
        {
            Game.PlaySounds = true;
            Game.Configs.Add("PlaySounds", "true");
            toggledSound = true;
            MediaPlayer.Play(Game.Renderer.ReturnCache().Song("Music1"));

            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
        }

        /// <summary>
        /// Clears every other screen, adds a fresh MainMenu, collapses the popup to the gear and
        /// unblocks input.
        /// </summary>
        public void ExitGame_Interact(object sender, EventArgs e)
        {
            // The screen list is copied first, so the removal loop walks a fixed list while
            // RemoveScreen changes the manager's screens.
            List<JallaNo.JaldeBex.GUI.Screen> screens = new List<JallaNo.JaldeBex.GUI.Screen>();

            foreach (JallaNo.JaldeBex.GUI.Screen s in Game.Screens.GetScreenList())
            {
                screens.Add(s);
            }

            for (int a = 0; a < screens.Count; a++)
            {
                // Only a screen named "Options" survives. If this screen was created under another
                // name, it is removed as well.
                if (screens[a].Name != "Options")
                {
                    Game.Screens.RemoveScreen(screens[a].Name);
                }
            }
            
            screens.Clear();
      
            // Once MainMenu exists, the next setupMenu call sets showExit to false and offers
            // rename instead of exit.
            Game.Screens.AddScreen(new MainMenu("MainMenu", Game), true);
            setupRegularButtons();

            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();

            ((MainGame)Game.GameScreen).InputBlocked = false;

            // Every screen except this one is unblocked; Gear_Interact never blocked this one.
            foreach (JallaNo.JaldeBex.GUI.Screen s in Game.Screens.GetScreenList())
            {
                if (s != this) s.InputBlocked = false;

            }
        }

        /// <summary>
        /// Collapses the popup back to the gear and pushes an InputHelper screen on top.
        /// </summary>
        public void Instructions_Interact(object sender, EventArgs e)
        {
            setupRegularButtons();
            Game.Screens.AddScreen(new InputHelper("InputHelper", Game, false), false);

            if (Game.PlaySounds)
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
        }
    }
}
