/*
 * Lists the main menu's motion states: moving, accelerating or decelerating, each to the left or
 * right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JallaNo.Spoke.MasterObjects;
using JallaNo.Spoke.Rendering;
using JallaNo.Spoke.FieldObjects;
using UnrealEstate.StateHandling;

namespace UnrealEstate.Screens
{
    enum MainMenuState { 
        MovingRight,
        MovingLeft,
        AcceleratingRight,
        AcceleratingLeft,
        DeceleratingLeft,
        DeceleratingRight,
    }
}
