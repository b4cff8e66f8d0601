/*
 * Shows a small popup saying no play is available, with an OK button that dismisses it and ends
 * the current turn on the shared MainGame. NavigationSetup builds the background, label and
 * button. Ok_Interact removes the popup by name, records zero points, and moves the game to
 * EndTurn. In a multiplayer game where the local player holds the turn, it also tells the other
 * players through the Photon handler.
 */
using System;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using JaldeBex.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UnrealEstate.StateHandling;
using Entity = JaldeBex.Rendering.Entity;

namespace UnrealEstate.Screens
{
    internal class NoPlay : Screen
    {
        /// <summary>
        /// Owning game, used for size scaling, the sprite cache, sound settings and the shared
        /// MainGame screen.
        /// </summary>
        private UnrealEstateGame Game { get; set; }

        public NoPlay(string name, UnrealEstateGame game) : base(name)
        {
            Game = game;
        }

        public override void NavigationSetup()
        {

            // The background sits 150 scaled pixels left of the viewport centre and 350 scaled
            // pixels above the bottom edge. The label and button below are laid out from the same
            // centre and bottom edge.
            LayeredEntityList.Add(
                new Entity
                    (
                        Guid.NewGuid(),
                        "PopupBackground3",
                        ImageType.Texture2D,
                        new Vector2(UnrealEstateGame.ViewportWidth / 2 - 150 * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight - 350 * Game.HeightMultiplier),
                        0f,
                        100,
                        new Vector2(1 * Game.WidthMultiplier, 1 * Game.HeightMultiplier),
                        SpriteEffects.None,
                        Color.White,
                        true
                    )
                );


            AddElement<TextLabel>(new TextLabel
                         (
                             "NoPlay",
                             "No Play Available",
                             "Debug",
                             new Point((int)(UnrealEstateGame.ViewportWidth / 2 - 50 * Game.WidthMultiplier), (int)(UnrealEstateGame.ViewportHeight - 330 * Game.HeightMultiplier)),
                             Color.White,
                             this,
                             new Vector2(0.5f),
                             Game.WidthMultiplier,
                             Game.HeightMultiplier));

            // OK is placed at the horizontal centre, 250 scaled pixels above the bottom, below the
            // label.
            Button button = AddElement<Button>(new Button
                    	    	          (
                    	    	           	"OK",
                    	    	           	new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight - 250 * Game.HeightMultiplier),
                    	    	           	Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("OK"),
                    	    	           	Game.Renderer.ReturnCache().Texture<TexturePackerLoader.SpriteFrame>("OK_Selected"),
                    	    	          	this,
                    	    	          	new Vector2(1f),
                    	    	          	Game.WidthMultiplier,
                    	    	          	Game.HeightMultiplier));
            if (button != null) button.Interact += Ok_Interact;

        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // Removal is by the name "NoPlay", so the popup closes only if it was added under that
            // name.
            Game.Screens.RemoveScreen("NoPlay");
            ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored = 0; 
            ((MainGame)Game.GameScreen).GamesState = GameStates.EndTurn;

            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            // Only the client whose local player holds the turn, and only in multiplayer, sends
            // the NoPlay message with an empty payload, so one client announces it.
            if (((MainGame)Game.GameScreen).CurrentPlayer.ID == ((MainGame)Game.GameScreen).LocalPlayer.ID &&
                ((MainGame)Game.GameScreen).Multiplayer)
            {
                ((MainGame)Game.GameScreen).PhotonHandler.RaiseEventToOthers((byte)UnrealEstate_Android.Networking.Messages.MessageTypes.NoPlay, "", true);
            }
        }
    }
}
