using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using UnrealEstate;
using UnrealEstate.Screens;
using JallaNo.Spoke.FieldObjects;
namespace JallaNo.Spoke.FieldObjects
{
    /// <summary>
    /// Entity abstract class
    /// </summary>
    public abstract class Entity
    {
        /// <summary>
        /// Guid identifier
        /// </summary>
        public Guid UID { get; set; }
        /// <summary>
        /// Friendly Name
        /// </summary>
        public string Name { get; set; }
        
        public Rectangle BoundingBox { get; set; }

        public Vector2 BoundingBoxPosition { get; set; }

        public virtual Vector2 Position { get; set; }

        public bool Clickable { get; set; }

        public float Rotation { get; set; }
        /// <summary>
        /// Data dictionary for extending card functionality
        /// </summary>
        public Dictionary<string, string> MetaData { get; set; }

        public bool Visable { get; set; }

        public bool Selected {get;set;}

        public virtual bool FrontFacing { get; set; }

        /// <summary>
        /// Starts clickable, visible and unselected. MetaData is not set here, so it stays null
        /// until a caller assigns a dictionary.
        /// </summary>
        public Entity()
        {
            // Each instance gets a fresh Guid, so entities differ by UID unless one is overwritten
            // through the setter.
            UID = Guid.NewGuid();
            Clickable = true;
            Visable = true;
            Selected = false;
        }
        
        /// <summary>
        /// Does nothing by default; subclasses override it to react to a click.
        /// </summary>
        public virtual void OnClick(UnrealEstateGame game, Guid entityID, Card cardClicked)
        {

        }
        /// <summary>
        /// Updates the current cards animation state
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Update(GameTime gameTime)
        {

        }
    }
}
