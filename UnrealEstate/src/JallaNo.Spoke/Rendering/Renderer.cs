/*
 * Renders the card table each frame in one SpriteBatch: the background, the scoreboard and round
 * count, player scores and seat names, the cards of every visible pile with moving cards drawn
 * last, and any warning popups. It then hands off to the screen renderer. It also creates the
 * content cache, kept in a static property so it is shared, and forwards asset registrations to
 * it. Initialize must run after construction and before any Draw with a game screen, because it
 * loads the font that every text call uses.
 */
using JallaNo.JaldeBex.Content;
using JallaNo.JaldeBex.GUI;
using JallaNo.Spoke.MasterObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using TexturePackerLoader;
using UnrealEstate;
using UnrealEstate.Screens;
using JallaNo.Spoke.FieldObjects;

namespace JallaNo.Spoke.Rendering
{
    public class Renderer : IRender
    {
        /// <summary>
        /// This is static, so each new Renderer replaces the cache that every user of
        /// Renderer.Cache sees.
        /// </summary>
        public static ContentCache Cache { get; set; }
        public GraphicsDevice Graphics { get; set; }
        private ScreenRender ScreenRender { get; set; }
        private SpriteBatch fieldBatch { get; set; }
        /// <summary>
        /// Reused every frame: cards found mid-animation are collected here during the pile pass,
        /// drawn afterwards, and then the list is emptied.
        /// </summary>
        private List<Card> animatingCards { get; set; }

        private SpriteFont Font { get; set; }

        private UnrealEstateGame Game { get; set; }

        private Debug debug { get; set; }

        public Renderer(ContentManager cm, GraphicsDevice gd, global::JaldeBex.TexturePackerLoader.IFileIO file, Boolean directFrameAccess, UnrealEstateGame game)
        {
            Cache = new ContentCache(cm, file, directFrameAccess);

            Graphics = gd;
            this.ScreenRender = new ScreenRender(gd, Cache, game.WidthMultiplier, game.HeightMultiplier);
            fieldBatch = new SpriteBatch(Graphics);
            // The cache's static sprite renderer draws through fieldBatch, so card sprites drawn
            // with it land inside the Begin/End pair in Draw.
            ContentCache.SpriteRender = new TexturePackerLoader.SpriteRender(fieldBatch);
            animatingCards = new List<Card>();
            Game = game;

            debug = new Debug(gd);
        }

        public void Initialize()
        {
            // Font stays null until this runs, and Draw passes it to every text call.
            Font = Game.Cache.Font("Debug");
        }

        /// <summary>
        /// Default implemetation of a Draw call. This Draw call will completely handle this type of spoke game.
        /// At some point we can invert the responsibility of the render loop, but for now, all of the games
        /// Will use this default render function. If any deviations are needed on a games draw call we can override
        /// This function and call the inherited Draw function as well.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="screens"></param>
        /// <param name="gameScreen"></param>
        /// <param name="clearScreen"></param>
        public virtual void Draw(GameTime time, ScreenCollection screens, MainGame gameScreen, bool clearScreen = true)
        {

            // Without a game screen, only the screen layers are drawn.
            if (gameScreen != null)
            {
                fieldBatch.Begin();

                String leftName = "";
                String rightName = "";
                String upName = "";
                // May be null, in which case the round count is skipped.
                Pile pile = gameScreen.Table.GetPile("PropBoard");

                // Drawn first at the origin and scaled by the width and height multipliers so it
                // fills the scaled view. Later draws in this batch paint over it.
                fieldBatch.Draw(Game.Cache.Texture<Texture2D>("TableTopTexture2"), Vector2.Zero, null, Color.LightGreen,
                                                                    0f, Vector2.Zero,
                                                                    new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
                                                                    SpriteEffects.None, 0.0f);
           
                // The scoreboard, round count and scores are hidden at game end. The seat names
                // are only collected inside this block, so at game end the name labels below are
                // drawn with empty strings.
                if (gameScreen.GamesState != GameStates.EndGame)
                {
                    fieldBatch.Draw(Game.Cache.Texture<Texture2D>("Scoreboard"), Vector2.Zero, null, Color.White,
                                         0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);

                    if (pile != null)
                    {
                        // Placed 25 scaled units above the PropBoard pile, at half text scale.
                        fieldBatch.DrawString(Font, "Rounds Remaining: " + gameScreen.RoundCount,
                                              pile.Position + new Vector2(0f, -25f * Game.HeightMultiplier), Color.Black,
                                              0f, Vector2.Zero, new Vector2(.5f*Game.WidthMultiplier,.5f*Game.HeightMultiplier), SpriteEffects.None, 0.0f);
                    }
                    // Declared outside the loop. A player whose rotation matches none of the four
                    // exact values keeps the previous player's position, or (0,0) if it is the
                    // first player.
                    Vector2 pos = new Vector2();

                    foreach (Player p in gameScreen.Players)
                    {
                        // Seats are told apart by exact float comparison of the hand rotation
                        // against 0, 1.5708, 3.1416 and 4.7124 radians.
                        if (p.handReference.Rotation == 0) //DOWN
                        {
                            pos = new Vector2(15f, 62f);
                        }
                        else if (p.handReference.Rotation == 1.5708f) //RIGHT
                        {
                            pos = new Vector2(15f, 110f);
                            // The player at this seat supplies leftName. In a two-player game the
                            // 3.1416 seat supplies it instead; otherwise that seat supplies
                            // rightName.
                            leftName = p.Name;
                        }
                        else if (p.handReference.Rotation == 3.1416f) //UP
                        {
                            pos = new Vector2(150f, 62f);

                            if (gameScreen.GameType == GameType.TwoPlayer)
                            {
                                leftName = p.Name;
                            }
                            else
                            {
                                rightName = p.Name;
                            }
                        }
                        else if (p.handReference.Rotation == 4.7124f) //LEFT
                        {
                            pos = new Vector2(150f, 110f);
                            upName = p.Name;
                        }
                        // Names longer than 10 characters are cut, so "Alexandrina" with score 5
                        // draws as "Alexandrin: 5". The base position is in unscaled units and is
                        // multiplied by the multipliers, so (150, 62) at multipliers 2 and 1.5
                        // lands at (300, 93).
                        fieldBatch.DrawString(Font, p.Name.Substring(0, p.Name.Length >= 10 ? 10 : p.Name.Length) + ": " + p.Score,
                                     pos * new Vector2(Game.WidthMultiplier, Game.HeightMultiplier), Color.Black,
                                      0f, Vector2.Zero, new Vector2(.5f * Game.WidthMultiplier, .5f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);
                    }
                }
                if (gameScreen.GameType == GameType.TwoPlayer)
                {
                    // Centered horizontally: half the viewport width minus half the scaled text
                    // width. For a 1280-wide viewport and text 200 wide at multiplier 1, x is 640
                    // - 100 = 540.
                    fieldBatch.DrawString(Font, leftName, new Vector2(UnrealEstateGame.ViewportWidth / 2 - (Font.MeasureString(leftName).X * Game.WidthMultiplier) / 2, 75f * Game.HeightMultiplier), Color.Black,0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);
                }
                else
                {
                    // Rotated a quarter turn so the text runs downward. Its measured width
                    // therefore spans vertical space, so it is scaled by the height multiplier to
                    // center the label on the viewport's vertical midpoint.
                    fieldBatch.DrawString(Font, leftName, new Vector2(110f * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2 - (Font.MeasureString(leftName).X* Game.HeightMultiplier) / 2), Color.Black,
                                          1.5708f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);
                    fieldBatch.DrawString(Font, rightName, new Vector2(UnrealEstateGame.ViewportWidth / 2 - (Font.MeasureString(rightName).X * Game.WidthMultiplier) / 2, 75f * Game.HeightMultiplier), Color.Black,0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);
     
                    // The fourth name is drawn only when there are more than three players.
                    if (gameScreen.Players.Count > 3)
                    {
                        // Rotated three quarters of a turn, so the text runs upward from its
                        // origin. Adding half its length to the midpoint centers it vertically
                        // near the right edge.
                        fieldBatch.DrawString(Font, upName, new Vector2(UnrealEstateGame.ViewportWidth - 110f * Game.WidthMultiplier, UnrealEstateGame.ViewportHeight / 2 + (Font.MeasureString(upName).X * Game.HeightMultiplier) / 2), Color.Black,
                                          4.7124f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier), SpriteEffects.None, 0.0f);
                    }
                }

                // Piles are drawn in the order Table.Piles.Values yields them, and cards in list
                // order. Because fieldBatch.Begin() uses default settings, draw order decides
                // which card covers which.
                foreach (Pile visiblePile in gameScreen.Table.Piles.Values)
                {
                    if (visiblePile.Visable)
                    {
                        foreach (Card card in visiblePile.getAllCardsAsList())
                        {
                            // Moving cards are held back so they are drawn after every pile and
                            // appear on top of resting cards.
                            if (card.CardAnimationState != Card.AnimationState.None)
                            {
                                animatingCards.Add(card);
                            }
                            else
                            {
                                // The face image is used when the card faces up or the debug flag
                                // shows every card; otherwise the back image is used.
                                ContentCache.SpriteRender.Draw(
                                                        gameScreen.AllCardsVisibleForDebug || card.FrontFacing ? (SpriteFrame)Cache.Texture(card.FaceImage) : (SpriteFrame)Cache.Texture(card.BackImage),
                                                        card.Position,
                                                        card.Layer,
                                                        card.Color,
                                                        card.Rotation,
                                                        card.Scale.X,
                                                        card.Scale.Y,
                                                        card.SpriteEffect
                                                        );
                            }
                        }
                    }
                }
                       
                //Render animationg cards last
                foreach (Card card in animatingCards)
                {
                    // Uses the same face-or-back choice as the resting cards.
                    ContentCache.SpriteRender.Draw(
                                                gameScreen.AllCardsVisibleForDebug || card.FrontFacing ? (SpriteFrame)Cache.Texture(card.FaceImage) : (SpriteFrame)Cache.Texture(card.BackImage),
                                                card.Position,
                                                card.Layer,
                                                card.Color,
                                                card.Rotation,
                                                card.Scale.X,
                                                card.Scale.Y,
                                                card.SpriteEffect
                                                );
                }
                // Emptied here so the next frame starts fresh and no card is drawn again on later
                // frames.
                animatingCards.Clear();
               

                // The popups share one background and position, so if several flags are set, each
                // later popup is drawn over the earlier one.
                if (gameScreen.WarnPlayerOfBoot)
                {
                    fieldBatch.Draw(Game.Cache.Texture<Texture2D>("PopupBackground3"), 
                                new Vector2(490f*Game.WidthMultiplier, 400f*Game.HeightMultiplier), null, Color.White, 
                                    0f, Vector2.Zero,new Vector2(1f*Game.WidthMultiplier,1f*Game.HeightMultiplier),
                                    SpriteEffects.None, 0.0f);
                    fieldBatch.DrawString(Font, "PLAY NOW - " +gameScreen.BootTimerSecondsLeft, new Vector2(510f * Game.WidthMultiplier, 425f * Game.HeightMultiplier), Color.White, 
                                            0f, //ROTATION
                                            Vector2.Zero, //START
                                            new Vector2(1.2f * Game.WidthMultiplier, 1.2f * Game.HeightMultiplier),                                            
                                            SpriteEffects.None, 0.0f);
                }
                if (gameScreen.WarnPlayer)
                {
                    fieldBatch.Draw(Game.Cache.Texture<Texture2D>("PopupBackground3"),
                                new Vector2(490f * Game.WidthMultiplier, 400f * Game.HeightMultiplier), null, Color.White,
                                    0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
                                    SpriteEffects.None, 0.0f);
                    fieldBatch.DrawString(Font, "DISCARD NOW", new Vector2(510f * Game.WidthMultiplier, 425f * Game.HeightMultiplier), Color.White,
                                            0f, //ROTATION
                                            Vector2.Zero, //START
                                            new Vector2(1.3f * Game.WidthMultiplier,1.3f*Game.HeightMultiplier),
                                            SpriteEffects.None, 0.0f);

                }
                if (gameScreen.WarnSelectHand)
                {
                    fieldBatch.Draw(Game.Cache.Texture<Texture2D>("PopupBackground3"),
                                new Vector2(490f * Game.WidthMultiplier, 400f * Game.HeightMultiplier), null, Color.White,
                                    0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
                                    SpriteEffects.None, 0.0f);
                    fieldBatch.DrawString(Font, "Select a hand now", new Vector2(510f * Game.WidthMultiplier, 425f * Game.HeightMultiplier), Color.White,
                                                  0f, //ROTATION
                                               Vector2.Zero, //START
                                                new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
                                                SpriteEffects.None, 0.0f);

                }
                if(gameScreen.WarnSelectCardFromHand)
                {
                    fieldBatch.Draw(Game.Cache.Texture<Texture2D>("PopupBackground3"),
                                new Vector2(490f * Game.WidthMultiplier, 400f * Game.HeightMultiplier), null, Color.White,
                                    0f, Vector2.Zero, new Vector2(1f * Game.WidthMultiplier, 1f * Game.HeightMultiplier),
                                    SpriteEffects.None, 0.0f);
                    fieldBatch.DrawString(Font, "Select a card from\nother players now", new Vector2(530f * Game.WidthMultiplier, 420f * Game.HeightMultiplier), Color.White,
                                                  0f, //ROTATION
                                               Vector2.Zero, //START
                                                new Vector2(.75f * Game.WidthMultiplier, .75f * Game.HeightMultiplier),
                                                SpriteEffects.None, 0.0f);

                }

                // The batch ends before the screen renderer draws, so screen layers appear over
                // the table.
                fieldBatch.End();
                ScreenRender.Draw(time, screens);
            }
            else
            {
                ScreenRender.Draw(time, screens);
            }
        }



        /// <summary>
        /// Returns the same static cache that all renderers share.
        /// </summary>
        public ContentCache ReturnCache()
        {
            return Cache;
        }

        /// <summary>
        /// Each Cache method forwards to the shared cache, registering the asset under the given
        /// key.
        /// </summary>
        public void CacheTexture(String key, String texture)
        {
            Cache.CacheTexture(key, texture);
        }
        public void CacheSong(String key, String song)
        {
            Cache.CacheSong(key, song);
        }
        public void CacheSound(String key, String effect)
        {
            Cache.CacheSound(key, effect);
        }
        public void CacheFont(String key, String font)
        {
            Cache.CacheFont(key, font);
        }
        public void CacheSheet(String key, String image)
        {
            Cache.CacheSheet(key, image);
        }
        public void CacheFrame(String name, String cellName, String sheet)
        {
            Cache.CacheFrame(name, cellName, sheet);
        }
    }
}
