/*
 * Holds win and games-played counts for Mp and Sp, each stored as a string.
 */
namespace JaldeBex.Network
{
    public class WinLossStats
    {
        public string id { get; set; }
        public string winsMp { get; set; }
        public string gamesPlayedMp { get; set; }
        public string winsSp { get; set; }
        public string gamesPlayedSp { get; set; }
    }
}
