/*
 * TextButton is a Button that carries a caption. ScreenRender draws the state image first and then
 * the caption on top, at Position plus FontOffSet and scaled like the element. Its overloads
 * mirror Button's: a missing active image falls back to the normal one, and a single image serves
 * all three states.
 */
namespace JallaNo.JaldeBex.GUI.Controls
{
  public class TextButton : Button
  {
    public string Text { get; set; }

    /// <summary>
    /// TextBox and TextLabel hold a font name that is looked up in the content cache; this property
    /// instead holds the loaded SpriteFont, which is drawn with directly.
    /// </summary>
    public Microsoft.Xna.Framework.Graphics.SpriteFont Font { get; set; }

    /// <summary>
    /// Added to Position, so positive values move the caption right and down.
    /// </summary>
    public Microsoft.Xna.Framework.Vector2 FontOffSet { get; set; }

    public Microsoft.Xna.Framework.Color Color { get; set; }

    public TextButton(
      string name,
      Microsoft.Xna.Framework.Vector2 pos,
      Microsoft.Xna.Framework.Vector2 fontOffSet,
      string defaultText,
      TexturePackerLoader.SpriteFrame image,
      TexturePackerLoader.SpriteFrame active,
      TexturePackerLoader.SpriteFrame selected,
      Microsoft.Xna.Framework.Graphics.SpriteFont font,
      Microsoft.Xna.Framework.Color fontColor,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : base(name, pos, image, active, selected, screenRef, scale, widthMultiplier, heightMultiplier)
    {
      // The default text is stored as given, with no null replacement as in TextBox.
      Text = defaultText;
      Font = font;
      FontOffSet = fontOffSet;
      State = ElementState.Normal;
      Color = fontColor;
    }

    public TextButton(
      string name,
      Microsoft.Xna.Framework.Vector2 pos,
      Microsoft.Xna.Framework.Vector2 fontOffSet,
      string defaultText,
      TexturePackerLoader.SpriteFrame image,
      TexturePackerLoader.SpriteFrame selected,
      Microsoft.Xna.Framework.Graphics.SpriteFont font,
      Microsoft.Xna.Framework.Color fontColor,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : this(name, pos, fontOffSet, defaultText, image, image, selected, font, fontColor, screenRef, scale, widthMultiplier, heightMultiplier)
    {
    }

    public TextButton(
      string name,
      Microsoft.Xna.Framework.Vector2 pos,
      Microsoft.Xna.Framework.Vector2 fontOffSet,
      string defaultText,
      TexturePackerLoader.SpriteFrame image, 
      Microsoft.Xna.Framework.Graphics.SpriteFont font,
      Microsoft.Xna.Framework.Color fontColor,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : this(name, pos, fontOffSet, defaultText, image, image, image, font, fontColor, screenRef, scale, widthMultiplier, heightMultiplier)
    {
    }
  }
}
