/*
 * TextLabel is a text-only element that passes null for all three images. ScreenRender handles
 * TextLabel before the state switch and draws only its Text, with the font named by Font from the
 * content cache.
 */
namespace JallaNo.JaldeBex.GUI.Controls
{
  using global::JallaNo.JaldeBex.GUI;

  public class TextLabel : Element
  {
    public string Text { get; set; }

    public string Font { get; set; }

    public Microsoft.Xna.Framework.Color Color { get; set; }

    public TextLabel(string name, string defaultText, string font, 
      Microsoft.Xna.Framework.Point pos, Microsoft.Xna.Framework.Color color,
      Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, float widthMultiplier, float heightMultiplier)
      : base(name, pos.ToVector2(), screenRef, null, null, null, scale, widthMultiplier, heightMultiplier)
    {
      Text = defaultText;
      Font = font;
      Selectable = false;
      State = ElementState.Normal;
      Color = color;
    }
  }
}
