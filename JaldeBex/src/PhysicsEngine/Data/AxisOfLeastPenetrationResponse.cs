/*
 * Pairs a penetration depth with the face it was measured against.
 */
using LantaNo.PhysicsEngine.Bodies;
using Microsoft.Xna.Framework;

namespace LantaNo.PhysicsEngine.Data
{
    public class AxisOfLeastPenetrationResponse
    {
        public float Distance;

        public Face Face;

    }
}
