/*
 * Plays a short coin-drop animation for the points just scored, then closes itself. The
 * constructor takes LastPointsScored from the main game screen as the number of coins still to
 * drop, and blocks input on the existing screens. NavigationSetup shows that score as a label. On
 * each 500 ms wall-clock tick, Update adds one coin and counts down. After the last coin it plays
 * a crowd sound for scores over 10 and sets the counter to -1, which makes the next Update remove
 * the screen and unblock the others.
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
    internal class GoblinBankScreen : Screen
    {
        private UnrealEstateGame Game { get; set; }

        private int reverseIterator { get; set; }

        private DateTime timer { get; set; }

        private Random rand { get; set; }

        public GoblinBankScreen(string name, UnrealEstateGame game) : base(name)
        {
            Game = game;
            // Counts the coins left to drop, and -1 means finished. Example: a score of 3 drops
            // coins on the first three ticks, and the fourth tick sets -1.
            reverseIterator = ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored;
            timer = DateTime.Now;
            rand = new Random();

            foreach (var eScreen in Game.Screens.GetScreenList())
            {
                eScreen.InputBlocked = true;
            }
        }

        public override void NavigationSetup()
        {
            AddElement<TextLabel>(new TextLabel("Score", ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored.ToString(), "Debug", new Point((int)(UnrealEstateGame.ViewportWidth / 2 - (10f * Game.WidthMultiplier)), UnrealEstateGame.ViewportHeight / 2), Color.White, this, new Vector2(1.5f), Game.WidthMultiplier, Game.HeightMultiplier));
        }

        public override void Update(GameTime time, InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            if (reverseIterator == -1)
            {
                // This frame still runs base.Update below, after the removal.
                Game.Screens.RemoveScreen("GoblinBankScreen");
                foreach (var eScreen in Game.Screens.GetScreenList())
                {
                    eScreen.InputBlocked = false;
                }
            }
            else
            {
                // DateTime.Now is wall-clock time, so the pace is 500 ms per step regardless of
                // the frame rate or of GameTime.
                if (timer.AddMilliseconds(500) < DateTime.Now)
                {
                    timer = DateTime.Now;

                    if (reverseIterator > 0)
                    {
                        // Placed up to 150 pixels either way from the centre on each axis, since
                        // Next's upper bound is exclusive. Each coin also gets a random
                        // whole-number rotation from -4 to 4.
                        LayeredEntityList.Add(new Entity(Guid.NewGuid(), "Coin", ImageType.SpriteFrame, new Vector2((UnrealEstateGame.ViewportWidth / 2) + rand.Next(-150, 151), (UnrealEstateGame.ViewportHeight / 2) + rand.Next(-150, 151)), rand.Next(-4, 5), 0f, new Vector2(0.75f * Game.WidthMultiplier, 0.75f * Game.HeightMultiplier)));
                        reverseIterator--;

                        if (Game.PlaySounds)
                        {
                            Game.Renderer.ReturnCache().Sound("CoinDrop").Play(1f, 0f, 0f);
                        }
                    }
                    else
                    {
                        // Reached on the tick after the last coin. It is also reached on the first
                        // tick for a score of zero or below, since any count not above 0 lands
                        // here and becomes -1.
                        if (Game.PlaySounds && ((MainGame)Game.GameScreen).GameStateProcessor.LastPointsScored > 10)
                        {
                            Game.Renderer.ReturnCache().Sound("Crowd").Play();
                        }
                        reverseIterator = -1;
                    }
                }
            }

            base.Update(time, inputs, gestures, Game.AndroidBuild || Game.IosBuild);
        }
    }
}
