/*
 * Asks on a popup whether the player has played before, offering a check button and a cross
 * button. Both answers remove the popup by its fixed name, unblock the other screens and store
 * InstructionsRead as "true" in Game.Configs. The cross also opens InputHelper in new-player mode,
 * which starts the step-by-step run through the help and rules pages. The constructor blocks every
 * screen already in the list.
 */
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JaldeBex.Rendering;
using Microsoft.Xna.Framework;
using System;
using TexturePackerLoader;

namespace UnrealEstate.Screens
{
    internal class HaveYouPlayed : Screen
    {
        private UnrealEstateGame Game { get; set; }

        public HaveYouPlayed(string name, UnrealEstateGame game) : base(name)
        {
            OverrideFocus = true;
            Game = game;

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // The background is anchored 150 units left of centre and 350 units up from the
            // bottom, with both offsets scaled by the screen multipliers.
            base.LayeredEntityList.Add(new Entity(Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new Vector2((UnrealEstateGame.ViewportWidth / 2) - (150f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (350f * Game.HeightMultiplier)), 0f, 100f, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier)));

            // The question is split over two labels placed 30 units apart, both starting 120 units
            // left of centre.
            AddElement<TextLabel>(new TextLabel("HaveYouPlayed", "Have you ever played", "Debug", new Point((int)(UnrealEstateGame.ViewportWidth / 2 - (120f * Game.WidthMultiplier)), (int)(UnrealEstateGame.ViewportHeight - (330f * Game.HeightMultiplier))), Color.White, this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));
            AddElement<TextLabel>(new TextLabel("HaveYouPlayed", "Unreal Estate before?", "Debug", new Point((int)(UnrealEstateGame.ViewportWidth / 2 - (120f * Game.WidthMultiplier)), (int)(UnrealEstateGame.ViewportHeight - (300f * Game.HeightMultiplier))), Color.White, this, new Vector2(0.75f), Game.WidthMultiplier, Game.HeightMultiplier));

            // The check sits 50 units left of centre and the cross 50 units right of it, both 200
            // units above the bottom and drawn at half scale.
            Button yes = AddElement<Button>(new Button("CheckButtonGreen", new Vector2((UnrealEstateGame.ViewportWidth / 2) - (50f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (200f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("CheckButtonGreen"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("CheckButtonGreen"), this, new Vector2(0.5f), Game.WidthMultiplier, Game.HeightMultiplier));
            Button no = AddElement<Button>(new Button("XButtonRed", new Vector2((UnrealEstateGame.ViewportWidth / 2) + (50f * Game.WidthMultiplier), UnrealEstateGame.ViewportHeight - (200f * Game.HeightMultiplier)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("XButtonRed"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("XButtonRed"), this, new Vector2(0.5f), Game.WidthMultiplier, Game.HeightMultiplier));

            yes.Interact += Yes_Interact;
            no.Interact += No_Interact;
        }

        private void No_Interact(object sender, EventArgs e)
        {
            // Removal uses the fixed name, so the screen must be created as "HaveYouPlayed".
            Game.Screens.RemoveScreen("HaveYouPlayed");
            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = false;
            }

            // Added only after the unblock loop, because InputHelper's constructor blocks the
            // other screens again; adding it before the loop would let the loop undo that block.
            Game.Screens.AddScreen(new InputHelper("InputHelper", Game, true));

            Game.Configs.Add("InstructionsRead", "true");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }

        private void Yes_Interact(object sender, EventArgs e)
        {
            Game.Screens.RemoveScreen("HaveYouPlayed");
            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = false;
            }

            Game.Configs.Add("InstructionsRead", "true");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }
    }
}
