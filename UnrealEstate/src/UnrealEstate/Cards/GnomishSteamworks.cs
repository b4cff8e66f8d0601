/*
 * Defines the Gnomish Steamworks card; the constructor stores its scrap-pile special rule, a value
 * of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class GnomishSteamworks : Card
    {
        public GnomishSteamworks(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Match any building in the Scrap Pile and clear that stack.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "GnomishSteamworks";
            // The ID is the name plus the number, so idNumber 1 gives "GnomishSteamworks1".
            this.CardId = this.Name + idNumber;
        }
    }
}
