namespace UnrealEstate_Android.Networking.Messages
{
    /// <summary>
    /// Possible Multiplayer message types.
    /// IMPORTANT! Don't use values lower than 91 - these are already used by Photon messages!
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Explicit values keep codes stable between peers; each must be unique, at least 91, and
        /// fit in a byte.
        /// </summary>
        PlayerDeclaration = 91,
        CardPlayed = 92,
        InitGame = 93,
        Ack = 94,
        CardPlayedOrcOutPost = 95,
        CardPlayedGnomishSteamworks = 96,
        CardPlayedAirship = 97,
        CardPlayedThievesGuild = 98,
        CardPlayedTrollBridge = 99,
        CardPlayedDiscarded = 100,
        CardPlayedOgreTent = 101,
        PlayAgain = 102,
        NoPlay = 103,
    }
}
