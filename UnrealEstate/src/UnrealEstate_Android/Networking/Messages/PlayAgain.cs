/*
 * Rematch-choice message holding a message id, a player id and a yes/no flag. It is serialized as
 * "messageId,playerId,True" or "...,False" and parsed back by the string constructor.
 */
using System;

namespace UnrealEstate_Android.Networking.Messages
{
    public class PlayAgain
    {
        public Guid MessageId { get; set; }
        public Guid PlayerId { get; set; }
        public Boolean Rematch { get; set; }

        public PlayAgain(Guid playerId, Boolean rematch)
        {
            // Gets a fresh id here; the three-argument constructor reuses a given one.
            this.MessageId = Guid.NewGuid();
            this.PlayerId = playerId;
            this.Rematch = rematch;
        }

        public PlayAgain(String message)
        {
            var pieces = message.Split(',');
            this.MessageId = Guid.Parse(pieces[0]);
            this.PlayerId = Guid.Parse(pieces[1]);
            // Boolean.Parse accepts "True" or "False" in any case, matching what Boolean.ToString
            // writes. Any other text throws.
            this.Rematch = Boolean.Parse(pieces[2]);
        }

        public PlayAgain(Guid playerId, Boolean rematch, Guid messageId)
        {
            this.PlayerId = playerId;
            this.Rematch = rematch;
            this.MessageId = messageId;
        }

        public String ToMessage()
        {
            return this.MessageId.ToString() + "," + this.PlayerId.ToString() + "," + this.Rematch.ToString();
        }
    }
}
