/*
 * Defines the Airship card: its constructor stores special-rule text about drafting from the scrap
 * pile, a value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class Airship : Card
    {
        public Airship(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Immediately draft a card from the scrap pile instead of the Proposal Board.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "Airship";
            // The ID joins name and number, so idNumber 3 gives "Airship3".
            this.CardId = this.Name + idNumber;
        }
    }
}
