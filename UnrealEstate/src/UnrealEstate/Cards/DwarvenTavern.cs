/*
 * Defines the Dwarven Tavern card with no special rule, a value of "2" and a cards count of "10",
 * all stored as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class DwarvenTavern : Card
    {
        public DwarvenTavern(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "2");
            this.MetaData.Add("Cards", "10");
            // Unlike "Dark Castle", this name has no space, so idNumber 5 gives "DwarvenTavern5".
            this.Name = "DwarvenTavern";
            this.CardId = this.Name + idNumber;
        }
    }
}
