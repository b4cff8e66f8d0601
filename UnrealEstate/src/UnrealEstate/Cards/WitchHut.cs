/*
 * Defines the Witch Hut card; the constructor stores its deal-time special rule, a value of "0"
 * and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class WitchHut : Card
    {
        public WitchHut(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "When dealt, discard, then shuffle remaining cards and place them face down on the Proposal Board.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "WitchHut";
            // idNumber 2 gives the ID "WitchHut2".
            this.CardId = this.Name + idNumber;
        }
    }
}
