using JallaNo.Spoke.FieldObjects;
using JallaNo.Spoke.Shuffle;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using UnrealEstate;
namespace JallaNo.Spoke.FieldObjects
{
    /// <summary>
    /// Pile is the de facto way to hold cards in a group.
    /// </summary>
    public class GroupedPile : Pile
    {
        /// <summary>
        /// example hand
        /// Hand["straights"].Add(card25)
        /// </summary>
        public Dictionary<string, List<Card>> Cards { get; set; }
        /// <summary>
        /// Constructor for pile object
        /// </summary>
        /// <param name="pileName">Friendly Name</param>
        /// <param name="position">Position from the center of the card</param>
        /// <param name="rotation">Rotation of the pile and cards</param>
        public GroupedPile(string pileName, Vector2 position, float rotation, bool frontFacing, int cardOffset)
            : base(position, frontFacing, pileName, rotation, cardOffset)
        {
            Cards = new Dictionary<string, List<Card>>();
        }

        public override bool FrontFacing
        {
            get { return base.FrontFacing; }
            set
            {
                if (Cards != null)
                {
                    foreach (var card in getAllCardsAsList())
                    {
                        card.FrontFacing = value;
                    }
                }
                base.FrontFacing = value;
            }
        }
        /// <summary>
        /// simple add card method for adding cards to the pile
        /// </summary>
        /// <param name="card">card to be added</param>
        /// <remarks>
        /// the remove card is already implemented in in the Pile class.
        /// </remarks>
        public override void AddCard(Card card)
        {
            card.ParentPile = this;
            card.Rotation = Rotation;
            card.Clickable = true;
            card.Scale = this.DefaultScale;
            if (!Cards.ContainsKey(card.Name))
            {
                List<Card> newList = new List<Card>();
                    newList.Add(card);
                    Cards.Add(card.Name, newList);
            }
            else
            {
                Cards[card.Name].Add(card);
            }
            RepositionCards();
        }


        public override void RemoveCards(Card card, bool removeAll)
        {
            if (Cards.ContainsKey(card.Name))
            {
                //check to see if the cards list for the specified card name is greater than 1
                if (removeAll)
                {
                    Cards.Remove(card.Name);
                }
                //remove only 1 card from the list
                else
                {
                    Cards[card.Name].Remove(card);
                    if (Cards[card.Name].Count == 0)
                        Cards.Remove(card.Name);
                }
            }
            RepositionCards();
        }


        /// <summary>
        /// returns all of the cards as a list.
        /// </summary>
        /// <returns></returns>
        public override List<Card> getAllCardsAsList()
        {
            List<Card> endCards = new List<Card>();
            foreach (string key in Cards.Keys)
            {
                foreach (var card in Cards[key])
                {
                    endCards.Add(card);
                }
            }
            return endCards;
        }

        public override void SelectAllOthers(Card card)
        {
            if (card.MetaData.ContainsKey("Special"))
            {
                return;
            }
            else
            {
                if (Cards.ContainsKey(card.Name))
                {
                    foreach (var c in Cards[card.Name])
                    {
                        c.Selected = true;
                    }
                }
            }
        }

        public override void ClearPile()
        {
            Cards = new Dictionary<string, List<Card>>();
        }

        public bool ContainsCardId(string cardId)
        {
            foreach (var card in getAllCardsAsList())
            {
                if (card.CardId == cardId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
