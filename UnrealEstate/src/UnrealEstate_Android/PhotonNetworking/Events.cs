using UnrealEstate_Android.Networking.Messages;

namespace UnrealEstate_Android.PhotonNetworking
{
    /// <summary>
    /// The Photon event codes a card play is raised with: each is the value of its MessageTypes entry.
    /// </summary>
    public static class Events
    {
        /// <summary>
        /// These codes follow MessageTypes, so renumbering that enum changes what is sent. Each
        /// value must fit in a byte, or the constant cast fails to compile.
        /// </summary>
        public const byte CardHasBeenPlayed = (byte)MessageTypes.CardPlayed;
        public const byte CardHasBeenPlayedFromScrap = (byte)MessageTypes.CardPlayedDiscarded;
        public const byte CardHasBeenPlayedOgreTent = (byte)MessageTypes.CardPlayedOgreTent;
        public const byte CardHasBeenPlayedScrapToHand = (byte)MessageTypes.CardPlayedGnomishSteamworks;
        public const byte CardHasBeenPlayedScrap = (byte)MessageTypes.CardPlayedAirship;
        public const byte CardHasBeenPlayedStealFromHand = (byte)MessageTypes.CardPlayedThievesGuild;
        public const byte TrollBridgeActivated = (byte)MessageTypes.CardPlayedTrollBridge;
        public const byte CardHasBeenPlayedOrcOutpost = (byte)MessageTypes.CardPlayedOrcOutPost;
    }
}
