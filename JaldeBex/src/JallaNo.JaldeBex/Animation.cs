/*
 * Cycles through a list of frames on a wall-clock timer, holding either textures or sprite-sheet
 * frame references depending on the type fixed at construction. Frames are added with the method
 * that matches that type. NextFrame is then called on each update; it advances the index once
 * Speed milliseconds have passed and returns the current frame.
 */
using JaldeBex.IxmeTo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace JallaNo.JaldeBex
{
    public class Animation
    {
        public AnimationTypes Type { get; set; }
        public int Index { get; set; }
        public int Speed { get; set; }
        /// <summary>
        /// Set when the index wraps from the last frame back to 0; cleared only by Reset.
        /// </summary>
        public bool Finished = false;
        private List<Texture2D> TextureFrames { get; set; }
        private List<SpriteFrameIndex> SpriteFrames { get; set; }
        private DateTime LastUpdate { get; set; }


        public Animation(AnimationTypes type)
        {
            this.Type = type;
            // Only the list for the chosen type is created; the other stays null.
            if(Type == AnimationTypes.Texture)
            {
                TextureFrames = new List<Texture2D>();
            }
            else
            {
                SpriteFrames = new List<SpriteFrameIndex>();
            }
        }

        public void AddTexture(Texture2D texture)
        {
            if (Type == AnimationTypes.Texture)
            {
                TextureFrames.Add(texture);
            }
            else
                throw new Exception("Can not add a texture to an animation type of " + Type);
        }

        public Animation Clone()
        {
            // The clone starts at index 0, unfinished, with a fresh timer. It shares the same
            // frame lists by reference, so frames added to either animation are seen by both.
            return new Animation(Type)
            {
                Speed = Speed,
                SpriteFrames = SpriteFrames,
                TextureFrames = TextureFrames
            };
        }
        public void AddFrame(string sheetName, string frameName)
        {
            if (Type == AnimationTypes.SpriteFrame)
            {
                // The argument order swaps here to match the SpriteFrameIndex constructor.
                SpriteFrames.Add(new SpriteFrameIndex(frameName, sheetName));
            }
            else
                throw new Exception("Can not add a frame to an animation type of " + Type);
        }
        public object NextFrame()
        {
            // Speed is read as milliseconds. LastUpdate starts at DateTime.MinValue, so the first
            // call always advances. Example with three frames: the index goes 0, 1, 2, then back
            // to 0 with Finished set, and playback keeps looping.
            if (LastUpdate + new TimeSpan(0,0,0,0,Speed) < DateTime.Now)
            {
                LastUpdate = DateTime.Now;
                if (Type == AnimationTypes.Texture)
                {
                    if (Index == TextureFrames.Count - 1)
                    {
                        Index = 0;
                        Finished = true;
                    }
                    else
                    {
                        Index++;
                    }
                }
                if (Type == AnimationTypes.SpriteFrame)
                {
                    if (Index == SpriteFrames.Count - 1)
                    {
                        Index = 0;
                        Finished = true;
                    }
                    else
                    {
                        Index++;
                    }
                }
            }
            if (Type == AnimationTypes.Texture)
            {
                return TextureFrames[Index];
            }
            else if(Type == AnimationTypes.SpriteFrame)
            {
                return SpriteFrames[Index];
            }
            // Reached only for a type that is neither Texture nor SpriteFrame.
            return null;
        }
        public void Reset()
        {
            Index = 0;
            Finished = false;
        }
    }
}
