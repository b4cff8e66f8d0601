/*
 * Holds loaded assets in per-kind dictionaries under caller-chosen keys. Textures, fonts, sounds
 * and songs load through the given ContentManager, and sprite sheets through a SpriteSheetLoader
 * held in a static property that all instances share. Frames are only records that point at a cell
 * in a sheet cached earlier, so CacheSheet must run before CacheFrame for that sheet.
 */
using JallaNo.JaldeBex.Components;
using JaldeBex.TexturePackerLoader;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace JallaNo.JaldeBex.Content
{
    public class ContentCache : IContentCache
    {
        public static TexturePackerLoader.SpriteSheetLoader SheetLoader { get; set; }
        public static TexturePackerLoader.SpriteRender SpriteRender { get; set; }

        /// <summary>
        /// When false, CacheFrame still stores frames, but Texture and ContainsTexture ignore frame
        /// keys.
        /// </summary>
        public bool AllowDirectFrameRetrieval { get; set; }

        protected ContentManager Content { get; set; }
        protected Dictionary<string, Texture2D> Textures { get; set; }
        protected Dictionary<string, Microsoft.Xna.Framework.Audio.SoundEffect> Sounds { get; set; }
        protected Dictionary<string, SpriteFont> Fonts { get; set; }
        protected Dictionary<string, TexturePackerLoader.SpriteSheet> Sheets { get; set; }
        protected Dictionary<string, FrameRef> Frames { get; set; }
        protected Dictionary<string, Microsoft.Xna.Framework.Media.Song> Songs { get; set; }

        public ContentCache(ContentManager cm, global::JaldeBex.TexturePackerLoader.IFileIO spriteFrameFileReader, bool allowDirectFrameRetrieval = false)
        {
            Content = cm;
            Textures = new Dictionary<string, Texture2D>();
            Fonts = new Dictionary<string, SpriteFont>();
            Sounds = new Dictionary<string, Microsoft.Xna.Framework.Audio.SoundEffect>();
            Songs = new Dictionary<string, Microsoft.Xna.Framework.Media.Song>();
            Sheets = new Dictionary<string, TexturePackerLoader.SpriteSheet>();
            Frames = new Dictionary<string, FrameRef>();
            // Every construction replaces the shared static loader, so the newest cache's
            // ContentManager and reader serve CacheSheet on all instances.
            SheetLoader = new TexturePackerLoader.SpriteSheetLoader(cm, spriteFrameFileReader);
            AllowDirectFrameRetrieval = allowDirectFrameRetrieval;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, as do the other Cache methods except
        /// CacheSheet.
        /// </summary>
        public void CacheTexture(string key, string path)
        {
            Textures.Add(key, Content.Load<Texture2D>(path));
        }

        public void CacheSheet(string key, string sheet)
        {
            // A repeated key keeps the earlier sheet without calling the loader, even if a
            // different path is given.
            if (!Sheets.ContainsKey(key))
            {
                Sheets.Add(key, SheetLoader.Load(sheet));
            }
        }

        public void CacheFrame(string name, string cellName, string sheet)
        {
            // The sheet argument is a CacheSheet key, not a path; the cell name is used only at
            // lookup.
            if (Sheets.ContainsKey(sheet))
            {
                Frames.Add(name, new FrameRef() { Name = name, CellName = cellName, Sheet = sheet });
            }
            else
            {
                throw new Exception("Could not find the sprite sheet given");
            }
        }

        public void CacheFont(string key, string font)
        {
            Fonts.Add(key, Content.Load<SpriteFont>(font));
        }

        /// <summary>
        /// CacheAudio and CacheSound share the Sounds dictionary, so one key cannot be used by
        /// both.
        /// </summary>
        public void CacheAudio(string key, string path)
        {
            Sounds.Add(key, Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>(path));
        }

        public void CacheSong(string key, string path)
        {
            Songs.Add(key, Content.Load<Microsoft.Xna.Framework.Media.Song>(path));
        }

        public void CacheSound(string key, string path)
        {
            Sounds.Add(key, Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>(path));
        }

        /// <summary>
        /// Order matters: a key cached as both texture and sheet returns the texture. A frame key
        /// yields whatever its sheet's Sprite returns for the cell.
        /// </summary>
        public object Texture(string key)
        {
            if (Textures.ContainsKey(key))
            {
                return Textures[key];
            }
            else if (Sheets.ContainsKey(key))
            {
                return Sheets[key];
            }
            else if (AllowDirectFrameRetrieval && Frames.ContainsKey(key))
            {
                return Sheets[Frames[key].Sheet].Sprite(Frames[key].CellName);
            }
            else
            {
                throw new Exception("Could not find texture via key '" + key + "'");
            }
        }

        public T Texture<T>(string key)
        {
            // A wrong T throws InvalidCastException, e.g. asking for Texture2D with a sheet key.
            return (T)Texture(key);
        }

        /// <summary>
        /// Unknown keys throw KeyNotFoundException here, as in Sound and Song.
        /// </summary>
        public SpriteFont Font(string key)
        {
            return Fonts[key];
        }

        public Microsoft.Xna.Framework.Audio.SoundEffect Sound(string key)
        {
            return Sounds[key];
        }

        public Microsoft.Xna.Framework.Media.Song Song(string key)
        {
            return Songs[key];
        }

        public bool ContainsTexture(string key)
        {
            // Repeats Texture's checks first, so an absent key returns false instead of throwing.
            if (!Textures.ContainsKey(key) && !Sheets.ContainsKey(key) && !(AllowDirectFrameRetrieval && Frames.ContainsKey(key)))
            {
                return false;
            }

            // A found key still gives false if the resolved value is null.
            if (Texture(key) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool ContainsFont(string key)
        {
            if (Fonts.ContainsKey(key))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The Sheet property holds the sheet's cache key, not a file path.
    /// </summary>
    public class FrameRef
    {
        public string Name { get; set; }
        public string CellName { get; set; }
        public string Sheet { get; set; }
    }
}
