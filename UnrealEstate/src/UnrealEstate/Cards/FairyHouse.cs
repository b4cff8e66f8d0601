/*
 * Defines the Fairy House card, whose special-rule text makes the other players discard; its value
 * is "0" and its cards count "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class FairyHouse : Card
    {
        public FairyHouse(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "All other players discard 1 card from their hands.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "FairyHouse";
            // The ID is the name with the number appended, e.g. "FairyHouse1".
            this.CardId = this.Name + idNumber;
        }
    }
}
