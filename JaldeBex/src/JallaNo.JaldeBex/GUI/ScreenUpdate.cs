/*
 * ScreenUpdate samples the keyboard, mouse and player-one gamepad once per frame into a shared
 * InputStates and hands it to each screen in list order. Afterwards it copies the current states
 * into the previous ones, so screens can detect presses by comparing the two.
 */
namespace JallaNo.JaldeBex.GUI
{
  public class ScreenUpdate
  {
    public InputStates Inputs { get; set; }

    public ScreenUpdate()
    {
      Inputs = new InputStates();
    }

    public void Update(Microsoft.Xna.Framework.GameTime time, JallaNo.JaldeBex.GUI.ScreenCollection screens, System.Collections.Generic.List<Microsoft.Xna.Framework.Input.Touch.GestureSample> currentGestures, bool doGestures)
    {
      Inputs.CurrentKeyState = Microsoft.Xna.Framework.Input.Keyboard.GetState();
      Inputs.CurrentMouseState = Microsoft.Xna.Framework.Input.Mouse.GetState();
      Inputs.CurrentPadState = Microsoft.Xna.Framework.Input.GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One);
      // The gesture slot is reset to an empty sample each frame; screens get gestures through
      // currentGestures instead.
      Inputs.CurrentGesture = new Microsoft.Xna.Framework.Input.Touch.GestureSample();
      // The count is taken before the loop, so the check inside stops iteration if a screen's
      // Update adds or removes screens.
      var screenCount = screens.GetScreenList().Count;
      for (int x = 0; x < screens.GetScreenList().Count; x++)
      {
        // Cause I don't trust people not to mess with this list at runtime
        if (screenCount != screens.GetScreenList().Count)
        {
          break;
        }
        var s = screens.GetScreenList()[x];
        s.Update(time, Inputs, currentGestures, doGestures);
        // Screens after one with OverrideFocus get no Update this frame.
        if (s.OverrideFocus)
        {
          break; /* end looping because this guy has the screen!*/
        }
      }
      // Copied only after the loop ends, so during every screen's Update, Previous holds last
      // frame's state and Current holds this frame's.
      Inputs.PreviousKeyState = Inputs.CurrentKeyState;
      Inputs.PreviousMouseState = Inputs.CurrentMouseState;
      Inputs.PreviousPadState = Inputs.CurrentPadState;
    }

    public class InputStates
    {
      public Microsoft.Xna.Framework.Input.KeyboardState PreviousKeyState { get; set; }

      public Microsoft.Xna.Framework.Input.MouseState PreviousMouseState { get; set; }

      public Microsoft.Xna.Framework.Input.GamePadState PreviousPadState { get; set; }

      public Microsoft.Xna.Framework.Input.KeyboardState CurrentKeyState { get; set; }

      public Microsoft.Xna.Framework.Input.MouseState CurrentMouseState { get; set; }

      public Microsoft.Xna.Framework.Input.GamePadState CurrentPadState { get; set; }

      public Microsoft.Xna.Framework.Input.Touch.GestureSample CurrentGesture { get; set; }
    }
  }
}
