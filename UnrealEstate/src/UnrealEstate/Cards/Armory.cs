/*
 * Defines the Armory card, which adds no "Special" entry; its constructor stores a value of "5"
 * and a cards count of "6" as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class Armory : Card
    {
        public Armory(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "5");
            this.MetaData.Add("Cards", "6");
            this.Name = "Armory";
            // With idNumber 2 this gives "Armory2".
            this.CardId = this.Name + idNumber;
        }
    }
}
