/*
 * Places every idle card of this pile at one shared spot near the viewport's bottom-left, so the
 * groups stack on top of each other. Each card's facing follows the pile's FrontFacing.
 */
using JallaNo.Spoke.FieldObjects;
using Microsoft.Xna.Framework;

namespace UnrealEstate
{
    public class SpecialCard : GroupedPile
    {
        #region Data

        private float WidthMultiplier { get; set; }
        private float HeightMultiplier { get; set; }

        #endregion

        #region Initialization

        public SpecialCard(string pileName, Vector2 position, float rotation, bool frontFacing, float widthMultiplier, float heightMultiplier)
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
                // Y is the same for every group: 130*HeightMultiplier above the viewport's bottom.
                // For a 720-high viewport at multiplier 1, that gives 590.
                int pilePositionX = (int)(UnrealEstateGame.ViewportHeight - 130 * HeightMultiplier);
                

                int j = 0;
                foreach (Card card in Cards[key])
                {
                    // Cards still animating keep their current position.
                    if (card.CardAnimationState == Card.AnimationState.None)
                    {
                        // X depends only on the card's own WidthMultiplier, e.g. 190 at 1.0.
                        // Unlike ScrapPile, Rotation and Scale are left unchanged.
                        var cardPositionX = (int)(190 * card.WidthMultiplier);
                        //Flip the card accordingly
                        if (FrontFacing == true)
                        {
                            card.FrontFacing = true;
                        }
                        else
                        {
                            card.FrontFacing = false;
                        }

                        card.Position = new Vector2(cardPositionX, pilePositionX);
                        card.StartingPosition = card.Position;
                        j++;
                    }
                }
                i++;
            }
        }

        #endregion
    }
}
