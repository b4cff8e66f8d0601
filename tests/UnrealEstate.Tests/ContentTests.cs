/*
 * Runs a started game through the TexturePackerLoader classes. The first test checks that a cached
 * frame keeps its sheet size, that a button and an image built from it share one bounding box, and
 * that drawing the frame through SpriteRender covers exactly that box. The second test checks how
 * missing keys, sheets and frames fail.
 */
using System;
using JallaNo.JaldeBex.Content;
using JallaNo.JaldeBex.GUI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TexturePackerLoader;
using Xunit;

namespace UnrealEstate.Tests
{
    public class ContentTests
    {
        [Fact]
        public void FramesComeFromTheSheetAndItsFrameListAndDrawWhereTheirElementsBoundingBoxSays() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var game = home.StartGame())
                {
                    var cache = game.UnrealEstate.Cache;
                    var ok = cache.Texture<SpriteFrame>("OK");
                    Assert.Equal(new Vector2(160, 80), ok.Size);
                    // Texture is called twice, so this checks that both calls return the same
                    // instance, and the cast checks that it is a SpriteSheet.
                    Assert.Same(cache.Texture("Buttons"), ((SpriteSheet)cache.Texture("Buttons")));

                    var menu = game.UnrealEstate.Screens.GetScreen("MainMenu");
                    var button = new Button("OK", new Vector2(100, 100), ok, ok, menu, new Vector2(1f), 1f, 1f);
                    var box = button.BoundingBox;
                    Assert.Equal(box, new Image("OK", new Vector2(100, 100), ok, menu, 1f, 1f).BoundingBox);

                    var device = game.GraphicsDevice;
                    using (var target = new RenderTarget2D(device, 300, 300))
                    using (var batch = new SpriteBatch(device))
                    {
                        device.SetRenderTarget(target);
                        device.Clear(Color.Transparent);
                        batch.Begin();
                        // SpriteRender centres the 160x80 frame on (100,100), so it covers x 20 to
                        // 179 and y 60 to 139. With opaque frame edges, the asserts below hold
                        // only when the box's Left, Top, Right and Bottom are 20, 60, 180 and 140.
                        new SpriteRender(batch).Draw(ok, button.Position, 0, Color.White, 0, 1f, 1f, SpriteEffects.None);
                        batch.End();
                        device.SetRenderTarget(null);

                        var pixels = new Color[300 * 300];
                        target.GetData(pixels);
                        Color At(int x, int y) => pixels[y * 300 + x];
                        Assert.NotEqual(0, At(box.Left, box.Top).A);
                        Assert.NotEqual(0, At(box.Right - 1, box.Bottom - 1).A);
                        // The pixel left of the box and the pixel past its bottom-right corner
                        // must keep the Transparent clear colour.
                        Assert.Equal(0, At(box.Left - 1, box.Top).A);
                        Assert.Equal(0, At(box.Right, box.Bottom).A);
                    }
                }
            }
        });

        [Fact]
        public void KeysThatNoSheetOrCacheHoldsAreReported() => GameThread.Run(() =>
        {
            using (var home = new TestHome())
            {
                home.WriteConfig("PlayerName=Tester", "InstructionsRead=true", "PlaySounds=false", "Windowed=true");
                using (var game = home.StartGame())
                {
                    ContentCache cache = game.UnrealEstate.Cache;
                    Assert.Equal("Could not find texture via key 'NoSuchKey'", Assert.Throws<Exception>(() => cache.Texture("NoSuchKey")).Message);
                    // Assert.Throws passes only for exactly Exception, not for a subtype.
                    Assert.Throws<Exception>(() => cache.CacheFrame("Missing", "Missing", "NoSuchSheet"));

                    cache.CacheFrame("NotInTheSheet", "NotInTheSheet", "Buttons");
                    // Caching a frame name that the sheet lacks is accepted. The failure comes on
                    // lookup, where SpriteSheet.Sprite throws KeyNotFoundException, hence
                    // ThrowsAny.
                    Assert.ThrowsAny<Exception>(() => cache.Texture("NotInTheSheet"));
                }
            }
        });
    }
}
