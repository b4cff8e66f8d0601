// Stand-in for TexturePackerLoader (TexturePacker's sprite-sheet loader for MonoGame), which no registry serves.
// Written from the framework's callers: only the members they use. A sheet is a texture from the
// ContentManager and a plain frame list beside it, "<sheet>.txt", one "name;x;y;width;height" line a frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using JaldeBex.TexturePackerLoader;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TexturePackerLoader
{
    public class SpriteFrame
    {
        public SpriteFrame(Texture2D texture, Rectangle sourceRectangle)
        {
            Texture = texture;
            SourceRectangle = sourceRectangle;
        }

        public Texture2D Texture { get; }
        public Rectangle SourceRectangle { get; }
        public Vector2 Size => new Vector2(SourceRectangle.Width, SourceRectangle.Height);
    }

    public class SpriteSheet
    {
        private readonly Dictionary<string, SpriteFrame> frames = new Dictionary<string, SpriteFrame>();

        public void Add(string name, SpriteFrame frame) => frames.Add(name, frame);

        public SpriteFrame Sprite(string name)
        {
            if (!frames.TryGetValue(name, out var frame))
                throw new KeyNotFoundException("The sprite sheet has no frame '" + name + "'");
            return frame;
        }
    }

    public class SpriteSheetLoader
    {
        private readonly ContentManager content;
        private readonly IFileIO fileIO;

        public SpriteSheetLoader(ContentManager content, IFileIO fileIO)
        {
            this.content = content;
            this.fileIO = fileIO;
        }

        public SpriteSheet Load(string name)
        {
            var texture = content.Load<Texture2D>(name);
            var sheet = new SpriteSheet();
            foreach (var line in fileIO.ReadAllLines(System.IO.Path.Combine(content.RootDirectory, name + ".txt")))
            {
                var parts = line.Split(';');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                if (parts.Length != 5)
                    throw new FormatException("Bad frame line in sheet '" + name + "': " + line);
                int Number(int i) => int.Parse(parts[i], CultureInfo.InvariantCulture);
                sheet.Add(parts[0], new SpriteFrame(texture, new Rectangle(Number(1), Number(2), Number(3), Number(4))));
            }
            return sheet;
        }
    }

    public class SpriteRender
    {
        private readonly SpriteBatch batch;

        public SpriteRender(SpriteBatch batch)
        {
            this.batch = batch;
        }

        // Draws the frame centred on position.
        public void Draw(SpriteFrame frame, Vector2 position, float layerDepth, Color color, float rotation, float scaleX, float scaleY, SpriteEffects effects)
        {
            batch.Draw(frame.Texture, position, frame.SourceRectangle, color, rotation, frame.Size / 2, new Vector2(scaleX, scaleY), effects, layerDepth);
        }
    }
}
