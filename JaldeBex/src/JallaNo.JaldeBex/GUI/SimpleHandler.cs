/*
 * SimpleHandler bundles one screen collection with the updater and renderer that act on it, so a
 * game calls AddScreen, then Update and a draw method each frame.
 */
namespace JallaNo.JaldeBex.GUI
{
  using global::JallaNo.JaldeBex.Content;
  using global::JallaNo.JaldeBex.GUI;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;

  public class SimpleHandler
  {
    private ScreenCollection Screens { get; set; }
    private ScreenUpdate Handler { get; set; }
    private ScreenRender Render { get; set; }

    public SimpleHandler(GraphicsDevice graphics, ContentCache cache, float widthMultiplier, float heightMultiplier)
    {
      // The same GraphicsDevice feeds the collection and the renderer's SpriteBatch.
      Screens = new ScreenCollection(graphics);
      Handler = new ScreenUpdate();
      // The renderer receives the multipliers; the updater needs none.
      Render = new ScreenRender(graphics, cache, widthMultiplier, heightMultiplier);
    }

    public void AddScreen(Screen screenToAdd)
    {
      Screens.AddScreen(screenToAdd, false);
    }

    public void Update(GameTime gameTime, System.Collections.Generic.List<Microsoft.Xna.Framework.Input.Touch.GestureSample> currentGestures, bool doGestures)
    {
      Handler.Update(gameTime, Screens, currentGestures, doGestures);
    }

    public void DrawBack(GameTime gameTime)
    {
      /* Only the screen render needs to know about background images I might not want to draw behind the screens.
      Currently there is only one screenCollection.
      */
    }

    /// <summary>
    /// DrawFront and Draw both render the same front-layer screens with the same call.
    /// </summary>
    public void DrawFront(GameTime gameTime)
    {
      Render.Draw(gameTime, Screens);
    }

    public void Draw(GameTime gameTime)
    {
      Render.Draw(gameTime, Screens);
    }
  }
}
