/*
 * Shape of a physics body, circle or rectangle; Circle is the default.
 */
using LantaNo.PhysicsEngine.Bodies;
using JaldeBex.PhysicsEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LantaNo.PhysicsEngine.Bodies
{
    public enum BodyType
    {
        Circle,
        Rectangle
    }
}
