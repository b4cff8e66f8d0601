/*
 * Player announcement holding a player id, a user name and an integer PhotonId. It is written as
 * three comma-separated fields and parsed back by the string constructor. The static ToMessage
 * builds the same text without creating an object.
 */
using System;

namespace UnrealEstate_Android.Networking.Messages
{
    public class PlayerDeclaration
    {

        public Guid PlayerId {get; set;}
        public String UserName {get; set;}
        public int PhotonId {get; set;}

        public PlayerDeclaration(Guid playerId, String userName, int photonId)
        {
            this.PlayerId = playerId;
            this.UserName = userName;
            this.PhotonId = photonId;            
        }

        public PlayerDeclaration(String message)
        {
            var pieces = message.Split(',');

            this.PlayerId = new Guid(pieces[0]);
            this.UserName = pieces[1];
            // Parsed as a 16-bit integer, so the third field must lie between -32768 and 32767 or
            // Convert throws.
            this.PhotonId = Convert.ToInt16(pieces[2]);            
        }

        public static String ToMessage(Guid playerId, String userName, int photonId)
        {
             return playerId.ToString() + "," + userName + "," + photonId.ToString();
        }

        public String ToMessage()
        {
            return this.PlayerId.ToString() + "," +
                   this.UserName + "," +
                   this.PhotonId;
        }
    }
}
