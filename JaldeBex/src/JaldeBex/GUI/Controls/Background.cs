/*
 * Screen element that draws one sprite frame and can't be selected.
 */
using JallaNo.JaldeBex.GUI;
using Microsoft.Xna.Framework;
using TexturePackerLoader;

namespace JaldeBex.GUI.Controls
{
	public class Background : Element
	{
		public Background(string name, Screen screenRef, SpriteFrame image, float widthMultiplier, float heightMultiplier)
			: base(name, screenRef, new Vector2(1), widthMultiplier, heightMultiplier)
		{
			Image = image;
			// Truncated to int: an 800-wide frame with multiplier 1.5 gives 1200.
			width = (int)(image.Size.X * widthMultiplier);
			height = (int)(image.Size.Y * heightMultiplier);
			Selectable = false;
		}
	}
}
