/*
 * Makes a GUI element clickable. It is selectable by default and raises its Interact event when
 * OnInteract is called, which Screen.Update does on a click or tap inside its bounding box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace JallaNo.JaldeBex.GUI
{
    public abstract class Control : Element
    {
        public Control(string name, Vector2 position, Screen screenRef, TexturePackerLoader.SpriteFrame image, TexturePackerLoader.SpriteFrame activeImage, TexturePackerLoader.SpriteFrame selectedImage, Vector2 scale, float widthMultiplier, float heightMultiplier) 
            : base(name, position,screenRef, image, activeImage,selectedImage, scale, widthMultiplier, heightMultiplier)
        {
            // Overrides the false that the Element constructor sets.
            Selectable = true;
        }
        public event EventHandler Interact;

        public virtual void OnInteract(EventArgs e)
        {
            if(Interact != null)
            {
                Interact(this, e);
            }
        }
    }
}
