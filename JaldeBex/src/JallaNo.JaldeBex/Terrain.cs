/*
 * A named terrain with a tile ID and a list of properties.
 */
using System.Collections.Generic;

namespace JallaNo.JaldeBex
{
    public class Terrain
    {
        public string Name { get; set; }
        public int TileID { get; set; }
        public List<Property> Properties { get; set; }
    }
}
