/*
 * Image is a non-interactive element whose size is its sprite frame size scaled and truncated: a
 * 100x40 frame with multipliers 1.5 and 0.5 gives width 150 and height 20.
 */
namespace JallaNo.JaldeBex.GUI.Controls
{
  using global::JallaNo.JaldeBex.GUI;

  public class Image : JallaNo.JaldeBex.GUI.Element
  {
    public Image(string name, Microsoft.Xna.Framework.Vector2 pos, TexturePackerLoader.SpriteFrame image, Screen screenRef, float widthMultiplier, float heightMultiplier) : base(name, screenRef, new Microsoft.Xna.Framework.Vector2(1), widthMultiplier, heightMultiplier)
    {
      Image = image;
      width = (int)(image.Size.X * widthMultiplier);
      height = (int)(image.Size.Y * heightMultiplier);
      Position = pos;
    }
  }
}
