/*
 * Defines the Halfling House card with no special rule, a value of "1" and a cards count of "12",
 * the largest count in these card files.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class HalflingHouse : Card
    {
        public HalflingHouse(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "1");
            this.MetaData.Add("Cards", "12");
            this.Name = "HalflingHouse";
            // idNumber 0 gives the ID "HalflingHouse0".
            this.CardId = this.Name + idNumber;
        }
    }
}
