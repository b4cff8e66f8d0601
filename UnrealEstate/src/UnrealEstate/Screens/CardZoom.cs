/*
 * Shows one card enlarged as an overlay on top of the other screens. The constructor blocks input
 * on every screen already in the screen list, and NavigationSetup lays a large card frame and an
 * OK button over the middle. Pressing OK removes this screen and unblocks whatever screens remain.
 * Update clears this screen's own input block each frame, so the OK button stays usable while the
 * others stay blocked.
 */
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.GUI.Controls;
using static JallaNo.JaldeBex.GUI.ScreenUpdate;
using JaldeBex.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using TexturePackerLoader;

namespace UnrealEstate.Screens
{
    internal class CardZoom : Screen
    {
        private UnrealEstateGame Game { get; set; }

        private string CardName { get; set; }

        private int reverseIterator { get; set; }

        private DateTime timer { get; set; }

        public CardZoom(string name, UnrealEstateGame game, string cardName) : base(name)
        {
            Game = game;
            CardName = cardName;
            reverseIterator = 5;
            timer = DateTime.Now;

            OverrideFocus = false;

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // The frame name is CardName plus "Large", so a frame with exactly that name must
            // exist in the texture cache; it is centred horizontally and sits 25 units above the
            // vertical centre, scaled by the height multiplier.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "Large", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, (UnrealEstateGame.ViewportHeight / 2) - (25f * Game.HeightMultiplier)), 0f, 0f, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier)));

            // Both the normal and the selected texture are the same BlankScreen frame, so the
            // button looks the same whether selected or not.
            Button okay = AddElement<Button>(new Button("OK", new Vector2(UnrealEstateGame.ViewportWidth / 2, (UnrealEstateGame.ViewportHeight / 2)), Game.Renderer.ReturnCache().Texture<SpriteFrame>("BlankScreen"), Game.Renderer.ReturnCache().Texture<SpriteFrame>("BlankScreen"), this, new Vector2(1f), Game.WidthMultiplier, Game.HeightMultiplier));

            okay.Interact += Ok_Interact;
        }

        private void Ok_Interact(object sender, EventArgs e)
        {
            // Removal uses the fixed name "CardZoom", so the screen must be created with that
            // name; it is removed before the unblock loop, so the loop only touches the screens
            // left behind.
            Game.Screens.RemoveScreen("CardZoom");
            if (Game.PlaySounds)
            {
                Game.Renderer.ReturnCache().Sound("ButtonClick").Play();
            }

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = false;
            }
        }

        public override void Update(GameTime time, InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            // Cleared on every frame in case the blocking loop in the constructor reached this
            // screen as well.
            InputBlocked = false;

            // The incoming doGestures flag is ignored; gestures are processed only on Android or
            // iOS builds.
            base.Update(time, inputs, gestures, Game.AndroidBuild || Game.IosBuild);
        }
    }
}
