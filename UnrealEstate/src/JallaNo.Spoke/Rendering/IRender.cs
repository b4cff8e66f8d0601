/*
 * Declares a renderer that caches textures, fonts, sheets, songs, sounds and frames under string
 * keys, exposes the resulting ContentCache through ReturnCache, and draws a ScreenCollection for a
 * given GameTime.
 */
using System;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.Content;
using Microsoft.Xna.Framework;
using UnrealEstate.Screens;

namespace JallaNo.Spoke.Rendering
{
    public interface IRender
    {

        ContentCache ReturnCache();

        void CacheTexture(String key, String texture);

        void CacheFont(String key, String font);

        void CacheSheet(String key, String image);

        void CacheSong(String key, String song);

        void CacheSound(String key, String effect);

        void CacheFrame(String name, String cellName, String sheet);

        /// <summary>
        /// clearScreen is true when a caller leaves it out.
        /// </summary>
        void Draw(GameTime time, ScreenCollection screens, MainGame gameScreen, bool clearScreen = true);

        void Initialize();
    }
}
