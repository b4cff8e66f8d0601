/*
 * Registers screens by name in a dictionary and keeps a separate list that holds their order;
 * AddScreen and RemoveScreen keep the two in step.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace JallaNo.JaldeBex.GUI
{
    public class ScreenCollection
    {
        private List<Screen> screens { get; set; }
        public Dictionary<string, Screen> Screens { get; set; }
        private GraphicsDevice GD { get; set; }
        public ScreenCollection(GraphicsDevice gd)
        {
            GD = gd;
            Screens = new Dictionary<string, Screen>();
            screens = new List<Screen>();
        }


        public Screen GetScreen(string name)
        {
            if (Screens.ContainsKey(name))
                return Screens[name];
            return null;
        }
        public List<Screen> GetScreenList()
        {
            // Returns the live list, so changes made through it affect the collection.
            return screens;
        }
        public void AddScreen(Screen screen, bool toBack = false)
        {
            // A screen whose name is already registered is ignored without error.
            if(!Screens.ContainsKey(screen.Name))
            {
                screen.GD = GD;
                screen.Visable = true;
                screen.Screens = this;
                // Runs after GD and Screens are set, so the screen's setup can use them.
                screen.NavigationSetup();
                // With toBack set, a new screen goes first. Otherwise it goes just before the
                // screen named CardZoom, or failing that before Options, so those stay after it.
                // With neither registered, the screen is appended.
                if (toBack)
                {
                    screens.Insert(0, screen);
                }
                else if (Screens.ContainsKey("CardZoom"))
                {
                    screens.Insert(screens.IndexOf(Screens["CardZoom"]), screen);
                }
                else if(Screens.ContainsKey("Options"))
                {
                    screens.Insert(screens.IndexOf(Screens["Options"]), screen);
                }
                else
                    screens.Add(screen);
                
                Screens.Add(screen.Name, screen);
            }
        }
        public void RemoveScreen(string name)
        {
            if(Screens.ContainsKey(name))
            {
                var screen = Screens[name];
                screens.Remove(screen);
                Screens.Remove(name);
            }
        }

    }
}
