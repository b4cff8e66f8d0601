/*
 * Lays the scrap pile out in rows, one per key in Cards, walking the groups in key order. Each
 * idle card gets a fixed rotation, the pile's default scale and facing. Cards that are still
 * animating are skipped.
 */
using JallaNo.Spoke.FieldObjects;
using Microsoft.Xna.Framework;

namespace UnrealEstate
{
    public class ScrapPile : GroupedPile
    {
        #region Data

        private float WidthMultiplier { get; set; }
        private float HeightMultiplier { get; set; }

        #endregion

        #region Initialization

        public ScrapPile(string pileName, Vector2 position, float rotation, bool frontFacing, float widthMultiplier, float heightMultiplier) 
            : base(pileName, position, rotation, frontFacing, 0)
        {
            WidthMultiplier = widthMultiplier;
            HeightMultiplier = heightMultiplier;

        }

        #endregion

        #region Methods

        public override void RepositionCards()
        {
            int i = 0;
            foreach (string key in Cards.Keys)
            {
                // The value named pilePositionX becomes the Y coordinate of the Vector2 below. Row
                // i starts 625*HeightMultiplier above the viewport's bottom and moves down 80 per
                // row when there are exactly seven groups, else 110. With HeightMultiplier 1 and a
                // 720-high viewport, row 0 is at 95 and row 1 at 205.
                int pilePositionX = (int)(UnrealEstateGame.ViewportHeight - 625 * HeightMultiplier) +
                    (int)((Cards.Keys.Count == 7 ? 80 : 110) * HeightMultiplier * i);

                int j = 0;
                foreach (Card card in Cards[key])
                {
                    if (card.CardAnimationState == Card.AnimationState.None)
                    {
                        // Each card sits 25*card.WidthMultiplier right of the previous one,
                        // starting 260*card.WidthMultiplier left of the viewport's right edge.
                        var cardPositionY = (int)(UnrealEstateGame.ViewportWidth - 260 * card.WidthMultiplier) + (int)(25 * card.WidthMultiplier * j);
                        //Flip the card accordingly
                        card.Rotation = 4.7124f;
                        card.Scale = DefaultScale;
                        if (FrontFacing == true)
                        {
                            card.FrontFacing = true;
                        }
                        else
                        {
                            card.FrontFacing = false;
                        }
                        card.Position = new Vector2(cardPositionY, pilePositionX);
                        card.StartingPosition = card.Position;
                        // j only advances for placed cards, so animating cards leave no gap in the
                        // row.
                        j++;
                    }
                }
                i++;
            }

        }

        #endregion
    }
}
