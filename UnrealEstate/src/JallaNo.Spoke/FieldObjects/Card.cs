using JallaNo.JaldeBex.GUI;
using JallaNo.Spoke.MasterObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using UnrealEstate;
using UnrealEstate.Screens;
namespace JallaNo.Spoke.FieldObjects
{
    /// <summary>
    /// This is the base class for creating cards.
    /// </summary>
    public class Card : Entity
    {
        private Vector2 position;
        private AnimationState animationState;
        private UnrealEstateGame game;
        private DateTime AnimationStartTime { get; set; }
        public override Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                if (Rotation == 1.5708f || Rotation == 4.7124f)
                {
                    BoundingBox = new Rectangle((position - new Vector2((300 * Scale.Y) / 2, (220 * Scale.X) / 2)).ToPoint(), new Vector2(300 * Scale.Y, 220 * Scale.X).ToPoint());                    
                }
                else
                {
                    BoundingBox = new Rectangle((position - new Vector2(220, 300) / 2 * Scale).ToPoint(), (new Vector2(220, 300) * Scale).ToPoint());                    
                }
            }
        }
        /// <summary>
        /// Card ID 
        /// </summary>
        public string CardId { get; set; }
        /// <summary>
        /// Velocity is added to the position every Update frame.  This is useful for moving the card around the plane.
        /// </summary>
        public Vector2 Velocity { get; set; }
        /// <summary>
        /// A reference to the parent pile.  Defaults to current pile in the dealt pile.
        /// </summary>
        public Pile ParentPile { get; set; }
        /// <summary>
        /// XNA asset pipeline name for the card picture.  This is done by the GameSystem by using a RenderData(XML) item in the RenderData folder.
        /// </summary>
        public string FaceImage { get; set; }
        /// <summary>
        /// XNA asset pipeline name for the back of card picture.
        /// </summary>
        public string BackImage { get; set; }

        /// <summary>
        /// Desired ending position of animation
        /// </summary>
        public Vector2 Destination { get; set; }

        /// <summary>
        /// Starting Position from Table
        /// </summary>
        public Vector2 StartingPosition { get; set; }
        /// <summary>
        /// Layer tells how the card draws to the screen.  The layer can be any number from 0 to 1
        /// </summary>
        public float Layer { get; set; }
        /// <summary>
        /// Scale multiplies the size of both of the width and height of the card.  1,1 is true size.
        /// </summary>
        public Vector2 Scale { get; set; }
        /// <summary>
        /// Multiply this value with Width when changing card sizings.
        /// </summary>
        public float WidthMultiplier { get; set; }


        /// <summary>
        /// Multiply this value with Height when changing card sizings.
        /// </summary>

        public float HeightMultiplier { get; set; }
        /// <summary>
        /// used to flip cards horizontally or vertically.
        /// </summary>
        public SpriteEffects SpriteEffect { get; set; }
        /// <summary>
        /// The color filter for the card. default is white use this to change 
        /// the pallette for the card in most applications.
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// The to set the card to different animation states.
        /// </summary>
        public AnimationState CardAnimationState
        {
            get
            {
                return animationState;
            }
            set
            {
                animationState = value;
                AnimationStartTime = DateTime.Now;
                switch (animationState)
                {
                    case AnimationState.HandToHand:
                    case AnimationState.PropToHand:
                    case AnimationState.PropToScrap:
                    case AnimationState.ScrapToHand:
                        if(game.PlaySounds)
                            game.Renderer.ReturnCache().Sound("CardSlide").Play();
                        break;
                    case AnimationState.ToCenter:
                        if (game.PlaySounds)
                            game.Renderer.ReturnCache().Sound("Score").Play(0.03f, -0.35f, 0);
                        break;
                    case AnimationState.GrowToDefaultScale:
                        if(game.PlaySounds)
                            game.Renderer.ReturnCache().Sound("CardSlide").Play();
                        break;
                }
            }
        }

        /// <summary>
        /// Animations that are applied to the card object
        /// To use these currently in your game you will have to extend and override 
        /// the Update(reference from entity).
        /// </summary>
        public enum AnimationState
        {
            /// <summary>
            /// Stationary animation
            /// </summary>
            None,
            /// <summary>
            /// Move Prop to Given Player Card
            /// </summary>
            PropToHand,
            /// <summary>
            /// Move Prop to scrap pile
            /// </summary>
            PropToScrap,
            /// <summary>
            /// Move all played cards to the center of the table
            /// </summary>
            ToCenter,
            /// <summary>
            /// Move card from prop to special card
            /// </summary>
            PropToSpecial,
            /// <summary>
            /// Move card from scrap to player hand
            /// </summary>
            ScrapToHand,
            /// <summary>
            /// Move card from player hand to player hand
            /// </summary>
            HandToHand, 
            /// <summary>
            /// Play a special card from a deck to the special card pile.
            /// </summary>
            SpecialCardPlayed,
            /// <summary>
            /// Grow from 0 to 65% scale
            /// </summary>
            GrowToDefaultScale,
            /// <summary>
            /// Shrink from Scale to 0
            /// </summary>
            ShrinkToNothing
        }
        /// <summary>
        /// PlayerRef needed to interact with player properties
        /// </summary>
        public Player PlayerRef { get; set; }
        /// <summary>
        /// Used to play the card to the center piles
        /// </summary>
        public Table Table { get; set; }
        /// <summary>
        /// Card constructor.  Must send front and back card assets to the constructor so it has the ability to display the card and the back of the card.
        /// </summary>
        /// <param name="front">Front image name</param>
        /// <param name="back">Back image name</param>
        /// <param name="widthMultiplier">width multiplier</param>
        /// <param name="heightMultiplier">height multiplier</param>
        public Card(string front, string back, float widthMultiplier, float heightMultiplier, UnrealEstateGame game)
        {
            MetaData = new Dictionary<string, string>();
            SpriteEffect = SpriteEffects.None;
            Color = Color.White;
            Velocity = Vector2.Zero;
            CardAnimationState = AnimationState.None;
            FrontFacing = true;
            WidthMultiplier = widthMultiplier;
            HeightMultiplier = heightMultiplier;
            FaceImage = front;
            BackImage = back;
            Rotation = 0f;
            Layer = 0.75f;
            this.game = game;
        }
        
        public override void OnClick(UnrealEstateGame game, Guid entityID, Card cardClicked)
        {
            if(this.Selected && this.ParentPile != null)
            {
                this.ParentPile.OnClick(game, entityID, this);
            }
            else 
            {
                if (game.PlaySounds)
                    game.Renderer.ReturnCache().Sound("SelectCard").Play();
            }
            foreach (var pile in ((MainGame)game.GameScreen).Table.Piles.Values)
            {
                if (pile.Name != "Deck" && pile.Name != "SpecialDeck" && pile.Name != "Token")
                {
                    pile.ClearSelected();
                }
            }
            if (this.ParentPile != null && this.CardAnimationState == AnimationState.None)
            {
                this.ParentPile.SelectAllOthers(this);
            }
            this.Selected = true;
 	        base.OnClick(game, entityID, cardClicked);
        }
        /// <summary>
        /// -Called each Update cycle from StateManager
        /// -must send the Update cycle from the current state.
        /// </summary>
        /// <param name="gameTime">gameTime that is passed from the game class</param>
        public override void Update(GameTime gameTime)
        {
            if(Name == "StartToken")
                return;
            #region Player Card Animation update

            switch (CardAnimationState)
            {
                case AnimationState.HandToHand:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Selected = false;
                        Velocity = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                        ParentPile.RemoveCards(this, false);
                        PlayerRef.handReference.AddCard(this);
                    }
                    break;
                case AnimationState.ScrapToHand:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Selected = false;
                        Velocity = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                        this.Table.GetPile("Scrap").RemoveCards(this, false);
                        PlayerRef.handReference.AddCard(this);
                    }
                    break;
                case AnimationState.PropToHand:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Selected = false;
                        Velocity = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                        this.Table.GetPile("PropBoard").RemoveCards(this, false);
                        PlayerRef.handReference.AddCard(this);
                    }
                    break;
                case AnimationState.PropToSpecial:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Selected = false;
                        Velocity = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                        this.Table.GetPile("PropBoard").RemoveCards(this, false);
                        this.Table.GetPile("SpecialCard").AddCard(this);
                    }
                    break;
                case AnimationState.PropToScrap:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Selected = false;
                        Velocity = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                        this.Table.GetPile("PropBoard").RemoveCards(this, false);
                        this.Table.GetPile("Scrap").AddCard(this);
                    }
                    break;
                case AnimationState.ToCenter:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Position = Destination;
                        Selected = false;
                        Velocity = Vector2.Zero;
                        Rotation = 0;
                        CardAnimationState = AnimationState.None;
                        ParentPile.RemoveCards(this, false);
                    }
                    break;
                case AnimationState.SpecialCardPlayed:
                    if (Vector2.Subtract(Destination, Position).Length() < 100 || AnimationStartTime.AddSeconds(1.5) < DateTime.Now)
                    {
                        Position = Destination;
                        Selected = false;
                        Velocity = Vector2.Zero;
                        Rotation = 0;
                        CardAnimationState = AnimationState.None;
                        ParentPile.RemoveCards(this, this.Name == "WitchHut");
                        this.Table.GetPile("SpecialCard").AddCard(this);
                    }
                    break;
                case AnimationState.GrowToDefaultScale:
                    if (Scale.X < .65F * WidthMultiplier)
                    {
                        Scale += new Vector2(.01F * WidthMultiplier, .01F * HeightMultiplier);
                    }
                    else
                    {
                        Scale = new Vector2(.65F * WidthMultiplier, .65F * HeightMultiplier);
                        CardAnimationState = AnimationState.None;
                    }
                    break;
                case AnimationState.ShrinkToNothing:
                    if (Scale.X > 0)
                    {
                        Scale -= new Vector2(.01F);
                    }
                    else
                    {
                        Scale = Vector2.Zero;
                        CardAnimationState = AnimationState.None;
                    }
                    break;
                case AnimationState.None:
                    Scale = ParentPile.DefaultScale;
                    break;
                default:      break;
            }
            #endregion
            if (ParentPile.Name == "Scrap" || 
                ParentPile.Name == "PropBoard" ||
                ParentPile.Name == "SpecialCard" ||
                (((MainGame)game.GameScreen).CurrentPlayer != null && ((MainGame)game.GameScreen).CurrentPlayer.ID.ToString() == ParentPile.Name))
            {
                Color = Color.White;
            }
            else
            {
                Color = Color.Gray;
            }
            //change the position by the velocity number
            if (Velocity != Vector2.Zero)
            {
                Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds * new Vector2(WidthMultiplier, HeightMultiplier); 
            }
            else if (CardAnimationState == AnimationState.None && Selected)
            {//if selected then draw up
                if (Position.Y > StartingPosition.Y - 20)
                {
                    Position -= new Vector2(.00f * WidthMultiplier, .5f * HeightMultiplier);
                }
            }
            else
            {
                if (CardAnimationState == AnimationState.None && Position != StartingPosition)
                {
                    Position = StartingPosition;
                }
            }
            //call the base Update method.
            base.Update(gameTime);
        }
        public void ZoomToLarge(UnrealEstateGame game, Card card)
        {
             game.Screens.AddScreen(new CardZoom("CardZoom", game, card.Name), false);
        }
    }
}
