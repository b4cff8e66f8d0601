/*
 * ScreenRender draws the GUI of every visible front-layer screen inside one SpriteBatch Begin/End
 * pair: first each screen's layered entities, then its elements, so elements overlay entities in
 * call order. Images come from the content cache by name, as TexturePacker sprite frames or plain
 * textures, and element images are chosen by ElementState. Element images and text are scaled by
 * the width and height multipliers given at construction, while entities use their own Scale
 * unchanged. The debug helpers draw with a caller-supplied SpriteBatch and a 1x1 white pixel.
 */
namespace JallaNo.JaldeBex.GUI
{
  public class ScreenRender
  {
    private Microsoft.Xna.Framework.Graphics.GraphicsDevice Graphics { get; set; }
    private Microsoft.Xna.Framework.Graphics.SpriteBatch GUIBatch { get; set; }
    private JallaNo.JaldeBex.Content.IContentCache Content { get; set; }
    private TexturePackerLoader.SpriteRender spriteRender { get; set; }
    private float WidthMultiplier { get; set; }
    private float HeightMultiplier { get; set; }
    /// <summary>
    /// White, so the color passed to the debug helpers tints it to any color.
    /// </summary>
    private Microsoft.Xna.Framework.Graphics.Texture2D DebugPixel { get; set; }

    public ScreenRender(Microsoft.Xna.Framework.Graphics.GraphicsDevice gd,
      JallaNo.JaldeBex.Content.IContentCache content, float widthMultiplier, float heightMultiplier)
    {
      Graphics = gd;
      GUIBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(Graphics);
      Content = content;
      // SpriteRender wraps GUIBatch, so sprite frames are queued in the same batch as strings and
      // textures and must be drawn between its Begin and End.
      spriteRender = new TexturePackerLoader.SpriteRender(GUIBatch);
      DebugPixel = new Microsoft.Xna.Framework.Graphics.Texture2D(Graphics, 1, 1);
      DebugPixel.SetData(new[] {Microsoft.Xna.Framework.Color.White});
      WidthMultiplier = widthMultiplier;
      HeightMultiplier = heightMultiplier;
    }

    public void Draw(Microsoft.Xna.Framework.GameTime time, JallaNo.JaldeBex.GUI.ScreenCollection screens)
    {
      // With no collection or no screens, Begin is never called and nothing is queued.
      if (screens != null && screens.Screens.Count >= 1)
      {
        GUIBatch.Begin();
        foreach (var r in screens.GetScreenList())
        {
          // Screens that are hidden or on another layer are skipped entirely, including their
          // entities.
          if (r.Visable && r.Layer == ScreenLayers.Front)
          {
            foreach (global::JaldeBex.Rendering.Entity entity in r.LayeredEntityList)
            {
              // The cache result is cast according to ImageType, so the named asset must be of the
              // matching kind.
              if (entity.ImageType == global::JaldeBex.Rendering.ImageType.SpriteFrame)
              {
                spriteRender.Draw((TexturePackerLoader.SpriteFrame)Content.Texture(entity.ImageName), entity.Position, entity.Layer, entity.Color,
                  entity.Rotation, entity.Scale.X, entity.Scale.Y, entity.SpriteEffects);
              }
              else
              {
                // Drawn at origin zero with layer depth 0, and without the GUI multipliers.
                GUIBatch.Draw((Microsoft.Xna.Framework.Graphics.Texture2D)Content.Texture(entity.ImageName), entity.Position, null, entity.Color, entity.Rotation,
                  Microsoft.Xna.Framework.Vector2.Zero, entity.Scale, entity.SpriteEffects, 0);
              }
            }
            foreach (var e in r.Elements)
            {
              if (e.Visable)
              {
                // Labels have no images, so only the text is drawn, at Scale.X times
                // WidthMultiplier and Scale.Y times HeightMultiplier; Scale (2, 1) with
                // multipliers 0.5 and 1 draws at (1, 1).
                if (e is JallaNo.JaldeBex.GUI.Controls.TextLabel)
                {
                  GUIBatch.DrawString(Content.Font(((JallaNo.JaldeBex.GUI.Controls.TextLabel)e).Font),
                    ((JallaNo.JaldeBex.GUI.Controls.TextLabel)e).Text, e.Position,
                    ((JallaNo.JaldeBex.GUI.Controls.TextLabel)e).Color, 0,
                    Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier),
                    Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                }
                else
                {
                  // The image matches the state; a state other than these three draws no image,
                  // though the caption text below is still drawn.
                  switch (e.State)
                  {
                    case JallaNo.JaldeBex.GUI.ElementState.Normal:
                      spriteRender.Draw(e.Image, e.Position, 0, Microsoft.Xna.Framework.Color.White, 0, e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier, Microsoft.Xna.Framework.Graphics.SpriteEffects.None);
                      break;

                    case JallaNo.JaldeBex.GUI.ElementState.Selected:
                      spriteRender.Draw(e.SelectedImage, e.Position, 0, Microsoft.Xna.Framework.Color.White, 0,
                        e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier, Microsoft.Xna.Framework.Graphics.SpriteEffects.None);
                      break;

                    case JallaNo.JaldeBex.GUI.ElementState.Active:
                      spriteRender.Draw(e.Activated, e.Position, 0, Microsoft.Xna.Framework.Color.White, 0,
                        e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier, Microsoft.Xna.Framework.Graphics.SpriteEffects.None);
                      break;
                  }
                  // The caption is drawn after the image, so it appears on top of it.
                  if (e is JallaNo.JaldeBex.GUI.Controls.TextButton)
                  {
                    GUIBatch.DrawString(((JallaNo.JaldeBex.GUI.Controls.TextButton)e).Font,
                      ((JallaNo.JaldeBex.GUI.Controls.TextButton)e).Text, e.Position + ((JallaNo.JaldeBex.GUI.Controls.TextButton)e).FontOffSet,
                      ((JallaNo.JaldeBex.GUI.Controls.TextButton)e).Color, 0,
                      Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier),
                      Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                  }
                  // This offset is subtracted, while a TextButton's offset is added.
                  if (e is JallaNo.JaldeBex.GUI.Controls.TextBox)
                  {
                    GUIBatch.DrawString(Content.Font(((JallaNo.JaldeBex.GUI.Controls.TextBox)e).Font),
                      ((JallaNo.JaldeBex.GUI.Controls.TextBox)e).Text,
                      e.Position - ((JallaNo.JaldeBex.GUI.Controls.TextBox)e).TextOffSet,
                      ((JallaNo.JaldeBex.GUI.Controls.TextBox)e).Color, 0,
                      Microsoft.Xna.Framework.Vector2.Zero, new Microsoft.Xna.Framework.Vector2(e.Scale.X * WidthMultiplier, e.Scale.Y * HeightMultiplier),
                      Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                  }
                }
              }
            }
          }
        }
        GUIBatch.End();
      }
    }

    /// <summary>
    /// Draws a single pixel; the caller must already have called Begin on sb.
    /// </summary>
    public void DrawDebugPoint(Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Color color,
      Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
    {
      sb.Draw(DebugPixel, position, color);
    }

    /// <summary>
    /// Draws four 2-pixel strips. For rectangle (10, 20, 100, 50) they are (10, 20, 100, 2), (10,
    /// 70, 100, 2), (10, 20, 2, 50) and (110, 20, 2, 51), so the bottom and right strips start on
    /// Bottom and Right rather than inside them.
    /// </summary>
    public void DrawDebugRectangle(Microsoft.Xna.Framework.Rectangle rectangle, Microsoft.Xna.Framework.Color color,
      Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
    {
      sb.Draw(DebugPixel, new Microsoft.Xna.Framework.Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, 2), color);
      sb.Draw(DebugPixel, new Microsoft.Xna.Framework.Rectangle(rectangle.Left, rectangle.Bottom, rectangle.Width, 2),
        color);
      sb.Draw(DebugPixel, new Microsoft.Xna.Framework.Rectangle(rectangle.Left, rectangle.Top, 2, rectangle.Height), color);
      sb.Draw(DebugPixel, new Microsoft.Xna.Framework.Rectangle(rectangle.Right, rectangle.Top, 2, rectangle.Height + 1),
        color);
    }
  }
}
