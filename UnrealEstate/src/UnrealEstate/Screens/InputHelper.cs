/*
 * Shows a picture of the controls as the first page of the rules walkthrough: the mouse version on
 * Windows builds and the phone version elsewhere. With newPlayer set, only a green arrow is
 * offered, and it replaces this screen with rules page 1, so a new player can only move forward.
 * Otherwise an OK button closes the help and a right arrow opens rules page 1. The newPlayer flag
 * is passed on to the page it opens, so the mode carries through.
 */
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JaldeBex.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using TexturePackerLoader;

namespace UnrealEstate.Screens
{
    internal class InputHelper : Screen
    {
        private UnrealEstateGame Game { get; set; }

        private bool newPlayer { get; set; }

        public InputHelper(string name, UnrealEstateGame game, bool newPlayer) : base(name)
        {
            OverrideFocus = true;
            Game = game;
            this.newPlayer = newPlayer;

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                // Skips itself, so this screen's own input is never blocked even if it is already
                // in the list.
                if (eScreen != this)
                {
                    eScreen.InputBlocked = true;
                }
            }
        }

        public override void NavigationSetup()
        {
            if (Game.WindowsBuild)
            {
                // Both pictures are centred and drawn at 1.5 times the scaled size.
                LayeredEntityList.Add(new Entity(Guid.NewGuid(), "InputHelperMouse", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(1.5f * Game.WidthMultiplier, 1.5f * Game.HeightMultiplier)));
            }
            else
            {
                LayeredEntityList.Add(new Entity(Guid.NewGuid(), "InputHelperPhones", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(1.5f * Game.WidthMultiplier, 1.5f * Game.HeightMultiplier)));
            }

            if (newPlayer)
            {
                // Sits 300 units below centre, the same spot the OK button uses in the other mode.
                Button arrow = AddElement<Button>(new Button("GreenArrow", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2 + (300f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));
                arrow.Interact += Arrow_Interact;
            }
            else
            {
                // Placed 600 units right of centre; only a forward arrow is offered because this
                // is the first page.
                Button rules = AddElement<Button>(new Button("RulesButton_Right", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (600f * Game.WidthMultiplier), (UnrealEstateGame.ViewportHeight / 2)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button okay = AddElement<Button>(new Button("OK", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2 + (300f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));

                rules.Interact += Right_Interact;
                okay.Interact += Ok_Interact;
            }
        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // Removal uses the fixed name "InputHelper", which is the name HaveYouPlayed passes
            // when it creates this screen.
            Game.Screens.RemoveScreen("InputHelper");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            // Only the closing path unblocks the other screens; the paths that open a rules page
            // leave them blocked, because the walkthrough continues.
            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = false;
            }
        }

        private void Right_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("InputHelper");
            Game.Screens.AddScreen(new Rule1("RulesPage1", Game, this.newPlayer));
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        private void Arrow_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("InputHelper");
            // Does the same as the right arrow; the two handlers differ only in which button calls
            // them.
            Game.Screens.AddScreen(new Rule1("RulesPage1", Game, this.newPlayer));
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }
}
