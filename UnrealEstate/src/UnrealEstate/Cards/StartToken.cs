/*
 * Defines the start token, a Card subclass that adds no metadata entries at all, only a name and
 * an ID such as "StartToken0".
 */
namespace UnrealEstate.Cards
{
    using JallaNo.Spoke.FieldObjects;

    using Microsoft.Xna.Framework;

    internal class StartToken : Card
    {
        public StartToken(string front, string back, int idNumber, 
            float widthMultiplier, float heightMultiplier, UnrealEstateGame game) : base(
                front, back, widthMultiplier, heightMultiplier, game)
        {
            this.Name = "StartToken";
            this.CardId = this.Name + idNumber;
        }
    }
}
