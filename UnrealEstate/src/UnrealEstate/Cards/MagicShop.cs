/*
 * Defines the Magic Shop card with no special rule, a value of "4" and a cards count of "7",
 * stored as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class MagicShop : Card
    {
        public MagicShop(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "4");
            this.MetaData.Add("Cards", "7");
            this.Name = "MagicShop";
            // idNumber 6 yields the ID "MagicShop6".
            this.CardId = this.Name + idNumber;
        }
    }
}
