/*
 * Defines the Druid Circle card, whose metadata carries its special-rule text together with a
 * value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class DruidCircle : Card
    {
        public DruidCircle(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "Move this card to the scrap pile. It can be scored as any card not currently in the scrap pile and is then discarded.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            // The space in the name carries into the ID, so idNumber 4 gives "Druid Circle4".
            this.Name = "Druid Circle";
            this.CardId = this.Name + idNumber;
        }
    }
}
