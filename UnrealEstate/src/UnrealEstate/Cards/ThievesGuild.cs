/*
 * Defines the Thieves Guild card, which holds rule text for taking a card from another player's
 * hand, a value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class ThievesGuild : Card
    {
        public ThievesGuild(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Look at another players hand and take a card.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "ThievesGuild";
            // idNumber 1 gives the ID "ThievesGuild1".
            this.CardId = this.Name + idNumber;
        }
    }
}
