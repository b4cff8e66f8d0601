/*
 * Defines the Elven Treehouse card with no special rule, a value of "6" and a cards count of "5",
 * all stored as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class ElvenTreehouse : Card
    {
        public ElvenTreehouse(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "6");
            this.MetaData.Add("Cards", "5");
            this.Name = "ElvenTreehouse";
            // The ID is the name plus the number, such as "ElvenTreehouse0" for idNumber 0.
            this.CardId = this.Name + idNumber;
        }
    }
}
