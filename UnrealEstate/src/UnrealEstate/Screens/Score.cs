/*
 * Animates the cards of a scored set being counted off, then closes itself. NavigationSetup stacks
 * six small frames, named CardName plus 6 down to 1, at the centre in that order, and adds a label
 * showing LastPointsScored. Update works through the stack from the last entry. The first card
 * grows a little each frame until it reaches full size. Every 500 ms after that, the current card
 * is removed with a sound and the one beneath it is set to full size. When only the first entry
 * remains, a crowd sound plays for scores over 10, and the screen removes itself on the following
 * frame and unblocks the other screens.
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

namespace UnrealEstate.Screens
{
    internal class Score : Screen
    {
        private UnrealEstateGame Game { get; set; }

        private string CardName { get; set; }

        /// <summary>
        /// Index into LayeredEntityList of the card being shown. It starts at 5, the last of the
        /// six added, and -1 means done.
        /// </summary>
        private int reverseIterator { get; set; }

        private DateTime timer { get; set; }

        public Score(string name, UnrealEstateGame game, string cardName) : base(name)
        {
            Game = game;
            CardName = cardName;
            reverseIterator = 5;
            timer = DateTime.Now;

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            // The order matters because Update reaches these entries by index: index 0 is
            // "6_Small" and index 5 is "1_Small", the card shown first. The TextLabel goes through
            // AddElement, so it does not shift these indices.
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "6_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "5_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "4_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "3_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "2_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));
            LayeredEntityList.Add(new Entity(Guid.NewGuid(), CardName + "1_Small", ImageType.SpriteFrame, new Vector2(UnrealEstateGame.ViewportWidth / 2, UnrealEstateGame.ViewportHeight / 2), 0f, 0f, new Vector2(0.25f * Game.WidthMultiplier, 0.25f * Game.HeightMultiplier)));

            AddElement<TextLabel>(new TextLabel("Score", ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored.ToString(), "Debug", new Point((int)(UnrealEstateGame.ViewportWidth / 2 - (10f * Game.WidthMultiplier)), UnrealEstateGame.ViewportHeight / 2), Color.White, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
        }

        public override void Update(GameTime time, InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            if (reverseIterator == -1)
            {
                // The screen removes itself by the fixed name "Score"; base.Update still runs
                // below for this frame.
                Game.Screens.RemoveScreen("Score");
                foreach (var eScreen in Game.Screens.GetScreenList())
                {
                    eScreen.InputBlocked = false;
                }
            }
            else
            {
                // Only the X scale is tested against the width multiplier, while Y grows alongside
                // it. Example: with a multiplier of 1, a scale of 0.25 grows by 0.03 per frame and
                // reaches 1 after about 25 frames.
                if (LayeredEntityList[reverseIterator].Scale.X < 1f * Game.WidthMultiplier)
                {
                    LayeredEntityList[reverseIterator].Scale += new Vector2(0.03f, 0.03f);
                    // Resetting the timer on every growth frame makes the 500 ms pause count from
                    // the moment the card reached full size.
                    timer = DateTime.Now;
                }
                else
                {
                    // Snaps the card to exact full size, since the last 0.03 step can overshoot.
                    LayeredEntityList[reverseIterator].Scale = new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier);
                    if (timer.AddMilliseconds(500) < DateTime.Now)
                    {
                        timer = DateTime.Now;

                        if (reverseIterator > 0)
                        {
                            // Removing the entry at the current index leaves the lower indices
                            // unchanged, so decrementing points at the next card down.
                            LayeredEntityList.RemoveAt(reverseIterator);
                            reverseIterator--;

                            if (reverseIterator >= 0)
                            {
                                // The newly exposed card is set to full size at once, so only the
                                // first card plays the growing animation.
                                LayeredEntityList[reverseIterator].Scale = new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier);
                            }

                            if (Game.PlaySounds)
                            {
                                // Played at half volume, once for each removed card, which makes
                                // five plays in all.
                                Game.Renderer.ReturnCache().Sound("BuildBoom").Play(0.5f, 0f, 0f);
                            }
                        }
                        else
                        {
                            // Reached when index 0 is the only card left; that card stays on
                            // screen until the screen is removed.
                            if (Game.PlaySounds && ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored > 10)
                            {
                                Game.Renderer.ReturnCache().Sound("Crowd").Play();
                            }
                            reverseIterator = -1;
                        }
                    }
                }
            }

            base.Update(time, inputs, gestures, Game.AndroidBuild || Game.IosBuild);
        }
    }
}
