/*
 * Indexes players two ways: a dictionary keyed by Guid for direct lookup, and a list searched by
 * name. AddPlayer fills both, and each lookup throws an exception when nothing matches.
 */
namespace UnrealEstate.Indexing
{
    using System.Collections.Generic;

    using JallaNo.Spoke.MasterObjects;

    using Microsoft.Xna.Framework;

    public class PlayerIndexer
    {
        private Dictionary<System.Guid, Player> GuidToPlayer { get; set; }

        private List<Player> NameToPlayer { get; set; }
        
        public PlayerIndexer()
        {
            this.GuidToPlayer = new Dictionary<System.Guid, Player>();
            this.NameToPlayer = new List<Player>();
        }

        public void AddPlayer(Player player)
        {
            // Dictionary.Add throws on a repeated ID before the list is touched, so the two
            // collections stay in step.
            this.GuidToPlayer.Add(player.ID, player);
            this.NameToPlayer.Add(player);
        }

        public Player GetPlayerByName(string name)
        {
            // A linear scan that returns the first player whose Name equals the given name
            // exactly.
            foreach (var p in this.NameToPlayer)
            {
                if (p.Name == name)
                {
                    return p;
                }
            }

            throw new System.Exception("could not find a player by the name of " + name);
        }

        public Player GetPlayerById(System.Guid id)
        {
            if (this.GuidToPlayer.ContainsKey(id))
            {
                return this.GuidToPlayer[id];
            }

            throw new System.Exception("could not find a player with id of " + id.ToString());
        }

        /// <summary>
        /// clears the dictionary/list to be rebuilt
        /// </summary>
        public void ClearAll()
        {
            this.GuidToPlayer.Clear();
            this.NameToPlayer.Clear();
        }
    }
}
