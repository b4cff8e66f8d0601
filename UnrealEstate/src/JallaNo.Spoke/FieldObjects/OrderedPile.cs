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
    public class OrderedPile : Pile
    {
        public List<Card> Cards { get; set; }
        public IShuffle ShuffleComponent { get; set; }
        /// <summary>
        /// Constructor for pile object
        /// </summary>
        /// <param name="pileName">Friendly Name</param>
        /// <param name="position">Position from the center of the card</param>
        /// <param name="rotation">Rotation of the pile and cards</param>
        public OrderedPile(string pileName, Vector2 position, float rotation, bool frontFacing, int cardOffset)
            : base(position, frontFacing, pileName, rotation, cardOffset)
        {
             Cards = new List<Card>();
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
            card.Rotation = this.Rotation;
            card.Clickable = this.AreCardsClickable;
            card.Scale = this.DefaultScale;
            Cards.Add(card);
            RepositionCards();
        }
        public override void RemoveCards(Card card, bool removeAll)
        {
            //check to see if the cards list for the specified card name is greater than 1
            if (removeAll)
            {
                while (Cards.Contains(card))
                {
                    Cards.Remove(card);
                }
            }
            //remove only 1 card from the list
            else
            {
                if (Cards.Contains(card))
                    Cards.Remove(card);
            }
            RepositionCards();
        }


        public override List<Card> getAllCardsAsList()
        {
            return this.Cards;
        }
        /// <summary>
        /// Shuffles the current cards in the pile.
        /// </summary>
        public void Shuffle()
        {
            ShuffleComponent.Shuffle(Cards);
        }
        public void Shuffle(int seed)
        {
            ShuffleComponent.Shuffle(Cards, seed);
        }
        public Card DealOutCard()
        {
            if (Cards.Count > 0)
            {
                var card = Cards[0];
                Cards.RemoveAt(0);
                return card;
            }
            return null;
        }
        public override void SelectAllOthers(Card card)
        {
            foreach (var c in getAllCardsAsList())
            {
                c.Selected = false;
            }
        }

        public override void ClearPile()
        {
            Cards = new List<Card>();
        }
    }
}
