/*
 * Defines the Dark Castle card: special-rule text about clearing the scrap pile when dealt, a
 * value of "0" and a cards count of "2".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class DarkCastle : Card
    {
        public DarkCastle(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Special", "When dealt onto the proposal board, discard the entire scrap pile.");
            this.MetaData.Add("Value", "0");
            this.MetaData.Add("Cards", "2");
            // This name contains a space, and the ID keeps it: idNumber 1 gives "Dark Castle1".
            this.Name = "Dark Castle";
            this.CardId = this.Name + idNumber;
        }
    }
}
