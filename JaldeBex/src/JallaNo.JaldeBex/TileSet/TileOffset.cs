/*
 * An integer X and Y offset for tiles, both settable.
 */
namespace JallaNo.JaldeBex.TileSet
{
    public class TileOffset
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
}
