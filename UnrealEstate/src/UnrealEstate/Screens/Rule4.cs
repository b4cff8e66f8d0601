/*
 * Shows page 4 of the rules and links it to the pages on either side. For a new player only a
 * green arrow is shown, and it swaps this screen for page 5, so the walkthrough can only go
 * forward. For a returning player, left and right arrows swap to page 3 or page 5, and an OK
 * button closes the rules and unblocks every remaining screen. Each move removes this screen by
 * the name "RulesPage4" and passes the same newPlayer flag to the next page, so the mode holds for
 * the whole walkthrough.
 */
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JaldeBex.Rendering;
using Microsoft.Xna.Framework;
using System;
using TexturePackerLoader;

namespace UnrealEstate.Screens
{
    internal class Rule4 : Screen
    {
        private UnrealEstateGame Game { get; set; }

        private bool newPlayer { get; set; }

        public Rule4(string name, UnrealEstateGame game, bool newPlayer) : base(name)
        {
            OverrideFocus = true;
            Game = game;
            this.newPlayer = newPlayer;

            // When a neighbouring page opens this one, it removes itself first, so this loop
            // blocks only the screens beneath the walkthrough and not the outgoing page.
            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // Centred and drawn at 1.5 times the scaled size, the same as the InputHelper picture.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), "RulesPage4", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(1.5f * Game.WidthMultiplier, 1.5f * Game.HeightMultiplier)));

            if (newPlayer)
            {
                // Sits 300 units below centre, the same spot the OK button uses for returning
                // players.
                Button arrow = AddElement<Button>(new Button("GreenArrow", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2 + (300f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("GreenArrow"), this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));
                arrow.Interact += Arrow_Interact;
            }
            else
            {
                // The arrows sit 600 units either side of centre, at the vertical middle.
                Button rulesleft = AddElement<Button>(new Button("RulesButton", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (600f * Game.WidthMultiplier), (UnrealEstateGame.ViewportHeight / 2)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button rulesright = AddElement<Button>(new Button("RulesButton_Right", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (600f * Game.WidthMultiplier), (UnrealEstateGame.ViewportHeight / 2)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("RulesButton_Right"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));
                Button okay = AddElement<Button>(new Button("OK", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2 + (300f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));

                rulesleft.Interact += Left_Interact;
                rulesright.Interact += Right_Interact;
                okay.Interact += Ok_Interact;
            }
        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // This name must match the one the neighbouring pages pass when they create page 4.
            Game.Screens.RemoveScreen("RulesPage4");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            // Unblocks every screen still in the list, ending the block set when the walkthrough
            // began.
            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = false;
            }
        }

        private void Arrow_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("RulesPage4");
            // Removal comes first, so this page is already gone from the list when the next page
            // is constructed.
            Game.Screens.AddScreen(new Rule5("RulesPage5", Game, this.newPlayer));
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        private void Right_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("RulesPage4");
            Game.Screens.AddScreen(new Rule5("RulesPage5", Game, this.newPlayer));
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        /// <summary>
        /// The only way back to an earlier page, and it is offered only outside new-player mode.
        /// </summary>
        private void Left_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("RulesPage4");
            Game.Screens.AddScreen(new Rule3("RulesPage3", Game, this.newPlayer));
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }
}
