/*
 * Shuffles a card list in place by pairing each card with a random integer, sorting by that key
 * and refilling the list in the new order. One overload seeds the generator, so the same seed and
 * starting order repeat the result.
 */
using JallaNo.Spoke.FieldObjects;
using System;
using System.Collections.Generic;
using System.Linq;


namespace JallaNo.Spoke.Shuffle
{
    public class DeadSimple : IShuffle
    {
        public String Name
        {
            get { return "DeadSimple"; }
        }

        public ShuffleLevel Level
        {
            get { return ShuffleLevel.Simple; }
        }

        public void Shuffle(List<Card> cards)
        {
            var list = new List<ObjectPair>();
            var rand = new Random();

            foreach (var c in cards)
            {
                // Equal keys can occur. OrderBy is stable, so tied cards keep their original
                // relative order.
                list.Add(new ObjectPair { Object = c, Order = rand.Next() });
            }

            list = list.OrderBy(x => x.Order).ToList<ObjectPair>();

            // The list is cleared and refilled rather than replaced, so callers holding it see the
            // shuffle. An empty list stays empty.
            cards.Clear();

            foreach (var l in list)
            {
                cards.Add(l.Object);
            }
        }

        public void Shuffle(List<Card> cards, int seed)
        {
            var list = new List<ObjectPair>();
            var rand = new Random(seed);

            foreach (var c in cards)
            {
                list.Add(new ObjectPair { Object = c, Order = rand.Next() });
            }

            list = list.OrderBy(x => x.Order).ToList<ObjectPair>();

            cards.Clear();

            foreach (var l in list)
            {
                cards.Add(l.Object);
            }
        }
    }

    public class ObjectPair
    {
        public Card Object { get; set; }
        public int Order { get; set; }
    }

}
