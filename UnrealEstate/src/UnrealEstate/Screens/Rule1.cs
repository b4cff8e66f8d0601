/*
 * Shows the first rules page as a modal screen. The constructor blocks input on the screens listed
 * at that moment, and NavigationSetup draws the page and picks its buttons from newPlayer. With
 * newPlayer true, only a green arrow, which advances to Rule2, is shown. Otherwise the left button
 * opens InputHelper, the right button opens Rule2, and OK closes the rules and unblocks input
 * everywhere. Every handler removes this screen by the name "RulesPage1", so the screen must be
 * registered under that name.
 */
namespace UnrealEstate.Screens
{
    using System;
    using JallaNo.JaldeBex.GUI;
    using JallaNo.JaldeBex.GUI.Controls;
    using JaldeBex.Rendering;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using TexturePackerLoader;

    internal class Rule1 : Screen
    {
        private UnrealEstateGame Game { get; set; }

        /// <summary>
        /// Set once in the constructor and passed on to each next page, so the whole run of pages
        /// stays in one mode.
        /// </summary>
        private bool newPlayer { get; set; }

        public Rule1(string name, UnrealEstateGame game, bool newPlayer) : base(name)
        {
            this.OverrideFocus = true;
            this.newPlayer = newPlayer;
            this.Game = game;
            // A page reached from a handler is constructed after the current page is removed, so
            // it blocks the screens beneath it again; input stays blocked until OK is pressed.
            foreach (Screen s in this.Game.Screens.GetScreenList())
            {
                s.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // The page art is centred in the viewport and scaled by 1.5 times each multiplier;
            // with both multipliers at 1, the scale is 1.5 by 1.5.
            this.LayeredEntityList.Add(new Entity(Guid.NewGuid(), "RulesPage1", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0.0f, 0.0f, new Vector2(1.5f * this.Game.WidthMultiplier, 1.5f * this.Game.HeightMultiplier), SpriteEffects.None, Color.White, true));
            if (this.newPlayer == true)
            {
                // The arrow sits 300 units times HeightMultiplier below centre, at three-quarter
                // scale, and uses the same frame whether selected or not.
                Button buttonArrow = this.AddElement<Button>(new Button("GreenArrow", new Vector2(UnrealEstateGame.ViewportWidth / 2, (UnrealEstateGame.ViewportHeight / 2) + (300 * this.Game.HeightMultiplier)), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), this, new Vector2(0.75f), this.Game.WidthMultiplier, this.Game.HeightMultiplier));
                buttonArrow.Interact += this.Arrow_Interact;
            }
            else
            {
                Button bOk = this.AddElement<Button>(new Button("OK", new Vector2(UnrealEstateGame.ViewportWidth / 2, (UnrealEstateGame.ViewportHeight / 2) + (300 * this.Game.HeightMultiplier)), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"), this, new Vector2(1.0f), this.Game.WidthMultiplier, this.Game.HeightMultiplier));
                // The side buttons sit 600 units times WidthMultiplier either side of centre; at a
                // multiplier of 0.5 that is 300.
                Button bLeft = this.AddElement<Button>(new Button("RulesButton", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (600 * this.Game.WidthMultiplier), UnrealEstateGame.ViewportHeight / 2), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"), this, new Vector2(1.0f, 1.0f), this.Game.WidthMultiplier, this.Game.HeightMultiplier));
                Button bRight = this.AddElement<Button>(new Button("RulesButton_Right", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (600 * this.Game.WidthMultiplier), UnrealEstateGame.ViewportHeight / 2), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), this.Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), this, new Vector2(1.0f, 1.0f), this.Game.WidthMultiplier, this.Game.HeightMultiplier));
                bOk.Interact += this.Ok_Interact;
                bLeft.Interact += this.Left_Interact;
                bRight.Interact += this.Right_Interact;
            }
        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // This screen is removed first, so the unblocking loop below covers only the screens
            // that remain.
            this.Game.Screens.RemoveScreen("RulesPage1");
            if (this.Game.PlaySounds)
            {
                this.Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
            foreach (Screen s in this.Game.Screens.GetScreenList())
            {
                s.InputBlocked = false;
            }
        }

        private void Left_Interact(object sender, EventArgs e)
        {
            this.Game.Screens.RemoveScreen("RulesPage1");
            // From page 1, left opens the InputHelper screen rather than another rules page, and
            // carries the same newPlayer flag.
            this.Game.Screens.AddScreen(new InputHelper("InputHelper", this.Game, this.newPlayer));
            if (this.Game.PlaySounds)
            {
                this.Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        private void Right_Interact(object sender, EventArgs e)
        {
            this.Game.Screens.RemoveScreen("RulesPage1");
            this.Game.Screens.AddScreen(new Rule2("RulesPage2", this.Game, this.newPlayer));
            if (this.Game.PlaySounds)
            {
                this.Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        /// <summary>
        /// Does the same as Right_Interact; a new player can reach page 2 only through this arrow.
        /// </summary>
        private void Arrow_Interact(object sender, EventArgs e)
        {
            this.Game.Screens.RemoveScreen("RulesPage1");
            this.Game.Screens.AddScreen(new Rule2("RulesPage2", this.Game, this.newPlayer));
            if (this.Game.PlaySounds)
            {
                this.Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }
}
