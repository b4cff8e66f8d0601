/*
 * Defines the Wizards Tower card with no special rule, a value of "3" and a cards count of "8",
 * stored as strings.
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class WizardsTower : Card
    {
        public WizardsTower(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.MetaData.Add("Value", "3");
            this.MetaData.Add("Cards", "8");
            this.Name = "WizardsTower";
            // idNumber 4 yields the ID "WizardsTower4".
            this.CardId = this.Name + idNumber;
        }
    }
}
