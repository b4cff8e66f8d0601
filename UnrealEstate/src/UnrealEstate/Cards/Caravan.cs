/*
 * Defines the Caravan card with a value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class Caravan : Card
    {
        public Caravan(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            // The "Special" key is present but holds an empty string, unlike cards such as Armory
            // that add no "Special" key at all.
            this.MetaData.Add("Special", string.Empty);
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "Caravan";
            this.CardId = this.Name + idNumber;
        }
    }
}
