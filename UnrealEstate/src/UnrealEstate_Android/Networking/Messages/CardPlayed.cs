/*
 * Card-play message holding a message id, a player id and a card id. It is serialized as three
 * comma-separated fields in that order and parsed back by the string constructor.
 */
using System;

namespace UnrealEstate_Android.Networking.Messages
{
    public class CardPlayed
    {
        public Guid MessageId { get; set; }
        public Guid PlayerId { get; set; }
        public String CardId { get; set; }

        public CardPlayed(Guid playerId, String cardId)
        {
            // Gets a new id here; the three-argument constructor keeps an existing one.
            this.MessageId = Guid.NewGuid();
            this.PlayerId = playerId;
            this.CardId = cardId;
        }

        public CardPlayed(String message)
        {
            var pieces = message.Split(',');
            this.MessageId = Guid.Parse(pieces[0]);
            this.PlayerId = Guid.Parse(pieces[1]);
            // Only the third piece is taken, so a card id containing a comma is cut at it.
            this.CardId = pieces[2];
        }

        public CardPlayed(Guid playerId, String cardId, Guid messageId)
        {
            this.PlayerId = playerId;
            this.CardId = cardId;
            this.MessageId = messageId;
        }

        public String ToMessage()
        {
            return this.MessageId + "," + this.PlayerId + "," + this.CardId;
        }
    }
}
