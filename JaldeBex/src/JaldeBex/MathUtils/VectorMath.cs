/*
 * Returns the direction, in radians from -π to π, of the vector pointing from V2 to V1.
 */
using System;
using Microsoft.Xna.Framework;

namespace JaldeBex.MathUtils
{
    public static class VectorMath
    {
        public static float AngleBetweenTwoVectors(Vector2 V1, Vector2 V2)
        {
            return (float)Math.Atan2((V1.Y - V2.Y), (V1.X - V2.X));
        }
    }
}
