/*
 * TextBox turns raw keyboard polling into text. Each Update compares the current keyboard state
 * with the one kept from the previous frame, so a held key adds its character only on the frame it
 * goes down. Backspace removes the last character, and Space and letters are appended; digits are
 * appended only without Shift, while punctuation, function, navigation and modifier keys add
 * nothing. Once the text reaches ten characters only Backspace is honoured. ScreenRender looks up
 * Font as a name in the content cache and draws the text at Position minus TextOffSet.
 */
namespace JallaNo.JaldeBex.GUI.Controls
{
  using Microsoft.Xna.Framework.Input;

  using global::JallaNo.JaldeBex.GUI;

  using TexturePackerLoader;

  public class TextBox : JallaNo.JaldeBex.GUI.Element
  {
    public string Text { get; set; }
    public string Font { get; set; }
    public Microsoft.Xna.Framework.Color Color { get; set; }
    /// <summary>
    /// Keyboard snapshot from the end of the last Update. It starts as the default state with no
    /// keys down, so any key held at the first Update counts as newly pressed.
    /// </summary>
    private KeyboardState previousKeyState { get; set; }
    /// <summary>
    /// ScreenRender subtracts this from Position when placing the text, so positive values move the
    /// text up and left.
    /// </summary>
    public Microsoft.Xna.Framework.Vector2 TextOffSet { get; set; }

    /// <summary>
    /// The same frame is passed as the normal, active and selected image, so the box looks the same
    /// in every state.
    /// </summary>
    public TextBox(string name, string defaultText, string font, Microsoft.Xna.Framework.Point pos, Microsoft.Xna.Framework.Color color, Screen screenRef, Microsoft.Xna.Framework.Vector2 scale, SpriteFrame image, float widthMultiplier, float heightMultiplier)
      : base(name, pos.ToVector2(), screenRef, image, image, image, scale, widthMultiplier, heightMultiplier)
    {
      // A null default becomes empty, so the Length checks and appends in Update never see null.
      Text = defaultText ?? "";
      Font = font;
      Selectable = false;
      State = ElementState.Normal;
      Color = color;
    }

    public override void Update(Microsoft.Xna.Framework.GameTime time)
    {
      bool SpecialKey = false;
      KeyboardState keyState = Microsoft.Xna.Framework.Input.Keyboard.GetState();
      // Length cap: at ten or more characters the method handles only a fresh Backspace press,
      // stores the key state and returns before base.Update.
      if (Text.Length >= 10)
      {
        if (keyState.IsKeyDown(Keys.Back))
        {
          if (!previousKeyState.IsKeyDown(Keys.Back))
          {
            if (Text.Length > 0)
            {
              Text = Text.Remove(Text.Length - 1);
            }
          }
        }
        // The state is still stored on this path, so a Backspace held down removes only one
        // character.
        previousKeyState = keyState;
        return;
      }

      // Read once per frame so each pressed key can be checked against the keys held last frame.
      Microsoft.Xna.Framework.Input.Keys[] keysPressedPreviously = previousKeyState.GetPressedKeys();

      // Backspace acts only on the frame it goes down. On that frame no other key is appended,
      // because the append loop sits in the else branch.
      if (keyState.IsKeyDown(Keys.Back) && !previousKeyState.IsKeyDown(Keys.Back))
      {
        if (Text.Length > 0)
        {
          Text = Text.Remove(Text.Length - 1);
        }
      }
      else
      {
        // Shift is read once for the whole frame and decides both whether digits are dropped and
        // whether letters stay upper case.
        if (keyState.IsKeyDown(Keys.LeftShift) || keyState.IsKeyDown(Keys.RightShift))
        {
          SpecialKey = true;
        }

        foreach (Keys currentKey in keyState.GetPressedKeys())
        {
          // Enter adds nothing, and Backspace was already handled above.
          if (currentKey == Keys.Back || currentKey == Keys.Enter)
          {
            continue;
          }
          // A key is new only if it is absent from last frame's list, so holding A across ten
          // frames appends one "a".
          bool isNewKey = true;
          foreach (Keys previousKey in keysPressedPreviously)
          {
            if (currentKey == previousKey)
            {
              isNewKey = false;
            }
          }
          if (isNewKey)
          {
            switch (currentKey)
            {
              // Control, navigation, function, numeric-pad, media and modifier keys land here and
              // add nothing.
              case Keys.None:
              case Keys.Escape:
              case Keys.Tab:
              case Keys.Pause:
              case Keys.CapsLock:
              case Keys.Kana:
              case Keys.Kanji:
              case Keys.ImeConvert:
              case Keys.ImeNoConvert:
              case Keys.PageUp:
              case Keys.PageDown:
              case Keys.End:
              case Keys.Home:
              case Keys.Left:
              case Keys.Up:
              case Keys.Right:
              case Keys.Down:
              case Keys.Select:
              case Keys.Print:
              case Keys.Execute:
              case Keys.PrintScreen:
              case Keys.Insert:
              case Keys.Delete:
              case Keys.Help:
              case Keys.LeftWindows:
              case Keys.RightWindows:
              case Keys.Apps:
              case Keys.Sleep:
              case Keys.NumPad0:
              case Keys.NumPad1:
              case Keys.NumPad2:
              case Keys.NumPad3:
              case Keys.NumPad4:
              case Keys.NumPad5:
              case Keys.NumPad6:
              case Keys.NumPad7:
              case Keys.NumPad8:
              case Keys.NumPad9:
              case Keys.Multiply:
              case Keys.Add:
              case Keys.Separator:
              case Keys.Subtract:
              case Keys.Decimal:
              case Keys.Divide:
              case Keys.F1:
              case Keys.F2:
              case Keys.F3:
              case Keys.F4:
              case Keys.F5:
              case Keys.F6:
              case Keys.F7:
              case Keys.F8:
              case Keys.F9:
              case Keys.F10:
              case Keys.F11:
              case Keys.F12:
              case Keys.F13:
              case Keys.F14:
              case Keys.F15:
              case Keys.F16:
              case Keys.F17:
              case Keys.F18:
              case Keys.F19:
              case Keys.F20:
              case Keys.F21:
              case Keys.F22:
              case Keys.F23:
              case Keys.F24:
              case Keys.NumLock:
              case Keys.Scroll:
              case Keys.LeftShift:
              case Keys.RightShift:
              case Keys.LeftControl:
              case Keys.RightControl:
              case Keys.LeftAlt:
              case Keys.RightAlt:
              case Keys.BrowserBack:
              case Keys.BrowserForward:
              case Keys.BrowserRefresh:
              case Keys.BrowserStop:
              case Keys.BrowserSearch:
              case Keys.BrowserFavorites:
              case Keys.BrowserHome:
              case Keys.VolumeMute:
              case Keys.VolumeDown:
              case Keys.VolumeUp:
              case Keys.MediaNextTrack:
              case Keys.MediaPreviousTrack:
              case Keys.MediaStop:
              case Keys.MediaPlayPause:
              case Keys.LaunchMail:
              case Keys.SelectMedia:
              case Keys.LaunchApplication1:
              case Keys.LaunchApplication2:
              case Keys.ChatPadGreen:
              case Keys.ChatPadOrange:
              case Keys.Oem8:
              case Keys.ProcessKey:
              case Keys.OemCopy:
              case Keys.OemAuto:
              case Keys.OemEnlW:
              case Keys.Attn:
              case Keys.Crsel:
              case Keys.Exsel:
              case Keys.EraseEof:
              case Keys.Play:
              case Keys.Zoom:
              case Keys.Pa1:
              case Keys.OemClear:
                break;
              case Keys.Space:
                Text = Text + ' ';
                break;
              // With Shift held the digit is dropped rather than replaced by a shifted symbol.
              case Keys.D0:
                if (!SpecialKey)
                {
                  Text = Text + '0';
                }
                break;
              case Keys.D1:
                if (!SpecialKey)
                {
                  Text = Text + '1';
                }
                break;
              case Keys.D2:
                if (!SpecialKey)
                {
                  Text = Text + '2';
                }
                break;
              case Keys.D3:
                if (!SpecialKey)
                {
                  Text = Text + '3';
                }
                break;
              case Keys.D4:
                if (!SpecialKey)
                {
                  Text = Text + '4';
                }
                break;
              case Keys.D5:
                if (!SpecialKey)
                {
                  Text = Text + '5';
                }
                break;
              case Keys.D6:
                if (!SpecialKey)
                {
                  Text = Text + '6';
                }
                break;
              case Keys.D7:
                if (!SpecialKey)
                {
                  Text = Text + '7';
                }
                break;
              case Keys.D8:
                if (!SpecialKey)
                {
                  Text = Text + '8';
                }
                break;
              case Keys.D9:
                if (!SpecialKey)
                {
                  Text = Text + '9';
                }
                break;
              // Punctuation keys add nothing.
              case Keys.OemSemicolon:
              case Keys.OemPlus:
              case Keys.OemComma:
              case Keys.OemMinus:
              case Keys.OemPeriod:
              case Keys.OemQuestion:
              case Keys.OemTilde:
              case Keys.OemOpenBrackets:
              case Keys.OemPipe:
              case Keys.OemCloseBrackets:
              case Keys.OemQuotes:
              case Keys.OemBackslash:
                break;
              // Any key not listed above appends its enum name: Keys.A gives "A" with Shift and
              // "a" without.
              default:
                if (SpecialKey)
                {
                  Text = Text + currentKey.ToString();
                }
                else
                {
                  Text = Text + currentKey.ToString().ToLower();
                }
                break;
            }
          }
        }
      }
      // Saved after processing so the next frame compares against this one.
      previousKeyState = keyState;
      base.Update(time);
    }
  }
}
