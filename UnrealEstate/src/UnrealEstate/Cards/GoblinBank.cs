/*
 * Defines the Goblin Bank card: special-rule text about scoring from the scrap pile, a value of
 * "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class GoblinBank : Card
    {
        public GoblinBank(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Score 1 point for each card in the Scrap Pile. Do not clear the Scrap Pile.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "GoblinBank";
            // The ID is the name plus the number, so idNumber 3 gives "GoblinBank3".
            this.CardId = this.Name + idNumber;
        }
    }
}
