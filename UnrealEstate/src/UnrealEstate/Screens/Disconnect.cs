/*
 * Shows a popup telling the player that the connection to the server was lost, with one OK button
 * that closes it. NavigationSetup builds a background image, a text label and the button. Each is
 * placed from the static viewport size, scaled by the game's width and height multipliers.
 * Pressing OK removes the screen registered as "Disconnect" and plays a click when sounds are on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TexturePackerLoader;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JaldeBex.Rendering;

namespace UnrealEstate.Screens
{
    public class Disconnect : Screen
    {
        private UnrealEstateGame Game { get; set; }
        private string PlayerName { get; set; }

        public Disconnect(string name, UnrealEstateGame game)
            : base(name)
        {
            Game = game;
        }

        public override void NavigationSetup()
        {
            // The popup sits 150 scaled units left of the horizontal centre and 350 scaled units
            // above the bottom. For a 1920x1080 viewport both multipliers are 1.5, so x = 960 -
            // 225 = 735 and y = 1080 - 525 = 555.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), "PopupBackground3", ImageType.Texture2D, new Vector2(UnrealEstateGame.ViewportWidth/2 - 150*Game.WidthMultiplier, UnrealEstateGame.ViewportHeight -350*Game.HeightMultiplier),  0, 100, new Vector2(1*Game.WidthMultiplier, 1*Game.HeightMultiplier), SpriteEffects.None, Color.White, true));

            AddElement(new TextLabel("AiTakeOver", "You lost connection to the server", "Debug", new Point((int)(UnrealEstateGame.ViewportWidth / 2-120*Game.WidthMultiplier), (int)(UnrealEstateGame.ViewportHeight - 345 * Game.HeightMultiplier)), Color.White, this, new Vector2(0.5f), Game.WidthMultiplier, Game.HeightMultiplier));
            // "OK" and "OK_Selected" are the normal and selected frames cached from the Buttons
            // sheet in UnrealEstateGame.LoadContent.
            var Ok = AddElement<Button>(new Button("OK", new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight - 250 * Game.HeightMultiplier), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("OK_Selected"), this, new Vector2(1), Game.WidthMultiplier, Game.HeightMultiplier));
            Ok.Interact += Ok_Interact;
        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // Removal is by the literal name "Disconnect", not by the name passed to the
            // constructor, so the screen must be added under that name to close itself.
            Game.Screens.RemoveScreen("Disconnect");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }
        }    
    }
}
