/*
 * Draws debug overlays by tinting a one-pixel white texture: rectangle outlines built from four
 * thin strips, and optional text labels, all into a SpriteBatch the caller has already begun.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace JallaNo.Spoke.Rendering
{
    public class Debug
    {
        public static String DebugFontLocation = "DebugFont";
        public Texture2D texture { get; set; }

        public Debug(GraphicsDevice gd)
        {
            // One white pixel can be drawn in any color by tinting, and stretched into a line of
            // any length.
            texture = new Texture2D(gd, 1, 1);
            texture.SetData(new[] { Color.White });
        }

        public void DrawObjectName(Rectangle rectangle, Color color, SpriteBatch sb)
        {
        }

        public void DrawDebugRectangle(Rectangle rectangle, Color color, SpriteBatch sb)
        {
            sb.Draw(texture, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 1), color); //top
            sb.Draw(texture, new Rectangle(rectangle.Left, rectangle.Bottom, rectangle.Width, 1), color); //bottom
            sb.Draw(texture, new Rectangle(rectangle.Left, rectangle.Top, 1, rectangle.Height), color); //left
            // The right strip is one pixel taller so it fills the corner at (Right, Bottom), which
            // the bottom strip, spanning Width pixels from Left, stops one pixel short of.
            sb.Draw(texture, new Rectangle(rectangle.Right, rectangle.Top, 1, rectangle.Height + 1), color); //right
        }

        public void DrawDebugLabel(Vector2 position, String name, Color color, SpriteBatch sb, SpriteFont font)
        {
            if (name != null) sb.DrawString(font, name, position, color);
        }
    }
}
