/*
 * Contract for objects that expose a physics body and a scale factor, both readable and writable.
 */
using LantaNo.PhysicsEngine.Bodies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldeBex.PhysicsEngine
{
    public interface IPhysics
    {
        PhysicsBody Body { get; set; }
        float Scale { get; set; }
    }
}
