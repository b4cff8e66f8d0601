/*
 * Defines the Enchanted Castle card with no special rule, a value of "8" and a cards count of "4",
 * stored as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class EnchantedCastle : Card
    {
        public EnchantedCastle(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "8");
            this.MetaData.Add("Cards", "4");
            this.Name = "EnchantedCastle";
            // idNumber 2 yields the ID "EnchantedCastle2".
            this.CardId = this.Name + idNumber;
        }
    }
}
