/*
 * Defines the Orc Outpost card: its special text sends it back to the Proposal Board for a
 * two-card draft, with a value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class OrcOutpost : Card
    {
        public OrcOutpost(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Play this card back to the Proposal Board and draft 2 cards.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "OrcOutpost";
            // idNumber 2 gives the ID "OrcOutpost2".
            this.CardId = this.Name + idNumber;
        }
    }
}
