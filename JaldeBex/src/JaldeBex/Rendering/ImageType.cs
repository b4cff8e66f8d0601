/*
 * Two-value choice between a sprite-frame image and a whole Texture2D image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldeBex.Rendering
{
    public enum ImageType
    {
        SpriteFrame,
        Texture2D
    }
}
