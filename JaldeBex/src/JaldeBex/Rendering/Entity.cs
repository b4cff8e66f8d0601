/*
 * Describes one drawable thing: its ID, image name and type, position, rotation, draw layer,
 * scale, sprite effects, tint colour and a Dynamic flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace JaldeBex.Rendering
{
    public class Entity
    {
        public Guid ID { get; set; }

        public string ImageName { get; set; }

        public ImageType ImageType { get; set; }

        /// <summary>
        /// Virtual, so a derived type may override how position is stored or read.
        /// </summary>
        public virtual Vector2 Position { get; set; }

        public float Rotation { get; set; }

        public float Layer { get; set; }

        public Vector2 Scale { get; set; }

        public SpriteEffects SpriteEffects { get; set; }

        public Color Color { get; set; }

        public bool Dynamic { get; set; }

        /// <summary>
        /// Leaves every property at its default, so Color is transparent black until set.
        /// </summary>
        public Entity()
        {
        }

        /// <summary>
        /// Short form that fills in no sprite effects, a white tint and Dynamic false.
        /// </summary>
        public Entity(Guid id, string imageName, ImageType imageType, Vector2 position, float rotation, float layer, Vector2 scale)
            : this(id, imageName, imageType, position, rotation, layer, scale, SpriteEffects.None, Color.White, false)
        {
        }

        public Entity(Guid id, string imageName, ImageType imageType, Vector2 position, float rotation, float layer, Vector2 scale, SpriteEffects spriteEffects, Color color, bool dynamic)
        {
            this.ID = id;
            this.ImageName = imageName;
            this.Position = position;
            this.Rotation = rotation;
            this.Layer = layer;
            this.Scale = scale;
            this.SpriteEffects = spriteEffects;
            this.Color = color;
            this.ImageType = imageType;
            this.Dynamic = dynamic;
        }
    }
}
