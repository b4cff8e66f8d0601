/*
 * Base for GUI elements placed on a Screen. It derives a bounding box from the image size, the
 * multipliers and the scale, centred on Position. It also holds sibling links that are indexes
 * into the owning screen's element list; the screen fills in IndexRef when the element is added
 * and rewrites the indexes when one is removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace JallaNo.JaldeBex.GUI
{
    public abstract class Element
    {
        private Vector2 position { get; set; }
        public Vector2 Scale { get; set; }
        protected Guid ID { get; set; }
        public string Name { get; set; }
        public Rectangle BoundingBox { get; set; }
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                // The box is centred on position. Example: width 100, height 40, Scale (2,2) and
                // position (400,300) give top-left (300,260) and size (200,80). Half sizes use
                // integer division. Changing Scale or size later does not move the box until
                // Position is set again.
                BoundingBox = new Rectangle((position - new Vector2(width / 2, height / 2) * Scale).ToPoint(), (new Vector2(width, height) * Scale).ToPoint());
            }
        }

        protected int width { get; set; }
        protected int height { get; set; }
        public bool Visable { get; set; }
        public ElementState State { get; set; }
        public bool Selectable { get; set; }
        public TexturePackerLoader.SpriteFrame Image { get; set; }
        public TexturePackerLoader.SpriteFrame Activated { get; set; }
        public TexturePackerLoader.SpriteFrame SelectedImage { get; set; }
        private Screen ScreenRef { get; set; }
        public int IndexRef { get; set; }
        public virtual void Update(GameTime time) { }

        /// <summary>
        /// Indexes into the screen's element list, with -1 meaning no link.
        /// </summary>
        public int SiblingUp { get; set; }
        public int SiblingDown { get; set; }
        public int SiblingRight { get; set; }
        public int SiblingLeft { get; set; }

        public Element(string name, Screen screenRef, Vector2 scale, float widthMultiplier, float heightMultiplier) : this(name, Vector2.Zero, screenRef, null, null, null, scale, widthMultiplier, heightMultiplier)
        {
            SiblingDown = SiblingLeft = SiblingRight = SiblingUp = -1;
        }

        public Element(string name, Vector2 position, Screen screenRef, TexturePackerLoader.SpriteFrame image, TexturePackerLoader.SpriteFrame activeImage, TexturePackerLoader.SpriteFrame selectedImage, Vector2 scale, float widthMultiplier, float heightMultiplier)
        {
            // Without an image, width and height stay 0, so the bounding box is empty.
            if (image != null)
            {
                Image = image;
                width = (int)(image.Size.X * widthMultiplier);
                height = (int)(image.Size.Y * heightMultiplier);
                Activated = activeImage;
                SelectedImage = selectedImage;
            }
            Scale = scale;
            Name = name;
            ID = Guid.NewGuid();
            Visable = true;
            Selectable = false;
            State = ElementState.Normal;
            ScreenRef = screenRef;
            // Assigned after width, height and Scale so that the setter builds the box from them.
            Position = position;
            SiblingDown = SiblingLeft = SiblingRight = SiblingUp = -1;

        }

        private void setWidthHeight(Texture2D image)
        {
            width = image.Width;
            height = image.Height;
        }
       
        /// <summary>
        /// Resolves sibName on the owning screen, which throws if no element has that name.
        /// </summary>
        public void AddSibling(string sibName, Direction direction)
        {
            ScreenRef.AddSibling(this, sibName, direction);

        }

        public override string ToString()
        {
            return Name;
        }
    }
}
