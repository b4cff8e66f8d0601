/*
 * Defines the Troll Bridge card, storing its point-stealing special text with a value of "0" and a
 * cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class TrollBridge : Card
    {
        public TrollBridge(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            // Under "1/2 rounded down", a score of 7 yields 3 points.
            this.MetaData.Add("Special", "When another player scores, play this card immediately to steal 1/2 of those points rounded down.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "TrollBridge";
            this.CardId = this.Name + idNumber;
        }
    }
}
