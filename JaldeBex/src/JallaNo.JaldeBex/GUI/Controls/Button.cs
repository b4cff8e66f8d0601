/*
 * Button adds only constructors to Control. Each overload forwards to the fuller one and reuses an
 * image it was not given, so all state and drawing stay in the base class, and ScreenRender picks
 * the image to draw from the element state.
 */
namespace JallaNo.JaldeBex.GUI.Controls
{
  using global::JallaNo.JaldeBex.GUI;

  public class Button : JallaNo.JaldeBex.GUI.Control
  {
    public Button(
      string name, 
      Microsoft.Xna.Framework.Vector2 pos,
      TexturePackerLoader.SpriteFrame image, TexturePackerLoader.SpriteFrame activeImage, TexturePackerLoader.SpriteFrame selectedImage,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : base(name, pos, screenRef, image, activeImage, selectedImage, scale, widthMultiplier, heightMultiplier)
    {
    }

    /// <summary>
    /// Without an active image, the normal image is also shown while the button is active.
    /// </summary>
    public Button(
      string name,
      Microsoft.Xna.Framework.Vector2 pos,
      TexturePackerLoader.SpriteFrame image, TexturePackerLoader.SpriteFrame selectedImage,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : this(name, pos, image, image, selectedImage, screenRef, scale, widthMultiplier, heightMultiplier)
    {
    }

    /// <summary>
    /// With a single image, all three states show the same frame.
    /// </summary>
    public Button(
      string name,
      Microsoft.Xna.Framework.Vector2 pos,
      TexturePackerLoader.SpriteFrame image, 
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : this(name, pos, image, image, screenRef, scale, widthMultiplier, heightMultiplier)
    {
    }
  }
}
