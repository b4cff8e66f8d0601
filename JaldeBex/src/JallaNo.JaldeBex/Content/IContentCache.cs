/*
 * Lookup contract: an untyped texture object or a SpriteFont, by string key.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using JaldeBex.TexturePackerLoader;

namespace JallaNo.JaldeBex.Content
{
    public interface IContentCache
    {
        object Texture(string key);
        SpriteFont Font(string key);
    }
}
