using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using JallaNo.JaldeBex.GUI;
using JallaNo.JaldeBex.Systems.Input;

namespace UnrealEstate.Screens
{
    public enum OptionsState { 
        Gear,
        Menu
    }
}
