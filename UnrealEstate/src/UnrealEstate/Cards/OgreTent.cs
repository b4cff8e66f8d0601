/*
 * Defines the Ogre Tent card, whose special-rule text covers drafting a card and playing it with
 * matching cards; its value is "0" and its cards count "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class OgreTent : Card
    {
        public OgreTent(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Draft a card then immediately play that card and any other matching cards from your hand.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            this.Name = "OgreTent";
            // idNumber 1 gives the ID "OgreTent1".
            this.CardId = this.Name + idNumber;
        }
    }
}
