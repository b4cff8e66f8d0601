using JallaNo.JaldeBex;
using JallaNo.JaldeBex.Content;
using LantaNo.PhysicsEngine.Files;
using Microsoft.Xna.Framework.Content;
using PhysicsEngine.Files;
using System;
using System.Collections.Generic;
using TexturePackerLoader;
using JaldeBex.TexturePackerLoader;

namespace JaldeBex.Content
{
    /// <summary>
    /// Extends the base cache with animations keyed per entity and physics body definitions, and
    /// keeps sprite frames from being returned directly by key.
    /// </summary>
    public class AdvancedContentCache : ContentCache
    {
        //This is the collection of animations for the game
        protected AnimationCollection Animations { get; set; }

        protected PhysicsCollection Physics { get; set; }
        protected IPhysicsFileReader physicsFileReader { get; set; }

        public AdvancedContentCache(ContentManager cm,  IFileIO spriteFrameFileReader, IPhysicsFileReader physicsFileReader) : base(cm, spriteFrameFileReader, false)//we can pass in false by default here since we don't want to cache our sprite frames.
        { // Initializers, initializes our lists
            Animations = new AnimationCollection();
            Physics = new PhysicsCollection();
            this.physicsFileReader = physicsFileReader;
        }

        /// <summary>
        /// This method is for adding animations to the Content Cache of the game for a particular entity.
        /// </summary>
        /// <param name="key">This is the name of the animation we want to cache under.</param>
        /// <param name="animation">This is the animation being passed in for caching.</param>
        /// <param name="entityID">This is the entity the animation belongs to.</param>
        public void CacheAnimation(string key, Animation animation, Guid entityID)
        {//This method caches an animation
            // Throws if this key and entity ID pair is already cached. The same key under a
            // different entity ID is allowed.
            Animations.Add(key, animation, entityID);
        }

        /// <summary>
        /// This method is for adding physics configurations to the Content Cache of the game.
        /// </summary>
        /// <param name="key">This is the name of the physics configuration we want to cache under.</param>
        /// <param name="physicsConfigFile">This is the physics configuration file being read for caching.</param>
        public void CachePhysics(string key, string physicsConfigFile)
        {//This method caches a physics configuration
            // The config file is read now, so a read or parse failure surfaces when caching rather
            // than at lookup.
            Physics.Add(key, physicsFileReader.ReadPhysicsConfig(physicsConfigFile));
        }

        public Animation Animation(string key, Guid entityID)
        {//This method retrieves the animation for the passed in entity and key
            // Throws when no entry matches both the key and the entity ID.
            return Animations.Animation(key, entityID);
        }

        public Bodydef PhysicsBodydef(string key)
        {//This method retrieves the physics configuration for the passed in key
            return Physics.PhysicsBodydef(key);
        }
    }

    //This class is used as the container for holding our Animation list of all our textures that make up animations for our game.
    public class AnimationCollection
    {
        /// <summary>
        /// A plain list scanned on every lookup. Add keeps each key and entity ID pair unique.
        /// </summary>
        private List<AnimationEntry> Animations { get; set; }

        //Constructs a new AnimationCollection, thus initializing our list
        public AnimationCollection()
        {
            Animations = new List<AnimationEntry>();
        }

        public void Add(string key, Animation animation, Guid entityID)
        {
            if (ContainsAnimation(key, entityID))
                throw new Exception("Content Cache already contains the animation for entity " + entityID + " and key of " + key);

            AnimationEntry animationEntry = new AnimationEntry()
            {
                Key = key,
                Animation = animation,
                EntityID = entityID
            };
            Animations.Add(animationEntry);
        }

        /// <summary>
        /// Removes the single matching entry and throws if there is none.
        /// </summary>
        public void Remove(string key, Guid entityID)
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                if (Animations[i].Key == key && Animations[i].EntityID == entityID)
                {
                    this.Animations.RemoveAt(i);
                    return;
                }
            }
            throw new Exception("Could not find the animation requested.");
        }

        public bool ContainsAnimation(string key, Guid entityID)
        {
            for (int i = 0; i < Animations.Count; i++)
            {
                if (Animations[i].Key == key && Animations[i].EntityID == entityID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the cached instance itself. Callers that change its Index or Finished state
        /// change it for every later lookup.
        /// </summary>
        public Animation Animation(string key, Guid id)
        {
            foreach (var entry in Animations)
            {
                if (entry.Key == key && entry.EntityID == id)
                {
                    return entry.Animation;
                }
            }

            throw new Exception("Could not find the animation being searched for");
        }
    }

    /// <summary>
    /// One cached animation, identified by the pair of Key and EntityID.
    /// </summary>
    public class AnimationEntry
    {
        public string Key { get; set; }

        public Guid EntityID { get; set; }

        public Animation Animation { get; set; }

    }
}
