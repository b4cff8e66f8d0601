using System.Collections.Generic;
using JallaNo.Spoke.FieldObjects;
using Microsoft.Xna.Framework.Input.Touch;

namespace JallaNo.Spoke.FieldObjects
{
    // Cards must be added to the cardTable first before they can actually
    // get a position assigned to them in the Field
    public class Table
    {
        public Dictionary<string, Pile> Piles { get; set; }

        public Table()
        {
            Piles = new Dictionary<string, Pile>();
        }

        public void AddPile (Pile pile)
        {
            // Dictionary.Add throws if a pile with the same name is already on the table, so each
            // pile name must be unique.
            this.Piles.Add(pile.Name, pile);
        }

        public Pile GetPile (string pileName)
        {
            if (Piles.ContainsKey(pileName))
            {
                return Piles[pileName];
            }
            // Callers must handle null for unknown names.
            return null;
        }

        /// <summary>
        /// Removing an absent name does nothing. Any pile not named here stays on the table.
        /// </summary>
        internal void ClearNonPlayerPiles()
        {
            this.Piles.Remove("Deck");
            this.Piles.Remove("SpecialDeck");
            this.Piles.Remove("PropBoard");
            this.Piles.Remove("Scrap");
            this.Piles.Remove("SpecialCard");
            this.Piles.Remove("Token");
        }

    }
}
