/*
 * Acknowledgement message carrying a player name and a message id, written and read as "name,guid"
 * text.
 */
using System;

namespace UnrealEstate_Android.Networking.Messages
{
    public class Ack
    {
        public String PlayerName { get; set; }
        public Guid MessageId { get; set; }

        public Ack(String playerName, Guid messageId)
        {
            this.PlayerName = playerName;
            this.MessageId = messageId;
        }

        /// <summary>
        /// The name must contain no comma, or the id part is misread and Guid.Parse throws.
        /// </summary>
        public Ack(String message)
        {
            var pieces = message.Split(',');
            this.PlayerName = pieces[0];
            this.MessageId = Guid.Parse(pieces[1]);
        }

        public String ToMessage()
        {
            return this.PlayerName + "," + this.MessageId.ToString();
        }


    }
}
