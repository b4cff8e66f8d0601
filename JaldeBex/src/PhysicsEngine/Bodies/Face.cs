/*
 * One polygon edge from PointA to PointB with its unit normal.
 */
using Microsoft.Xna.Framework;

namespace LantaNo.PhysicsEngine.Bodies
{

    public class Face
    {
        //line points for the edge of our polygon we are building
        public Vector2 PointA { get; set; }

        public Vector2 PointB { get; set; }

        public Vector2 Normal { get; set; }

        public void CalculateNormal()
        {
            Vector2 normalAB;

            var ab_X = PointB.X - PointA.X;
            var ab_Y = PointB.Y - PointA.Y;
            // Rotates the edge a quarter turn: A (0,0), B (2,0) gives normal (0,1); a zero-length
            // edge gives NaN.
            normalAB = new Vector2(-ab_Y, ab_X);
            normalAB.Normalize();
            Normal = normalAB;
        }

        private float CrossProduct(Vector2 a, Vector2 b)
        {
            return ((a.X * b.Y) - (a.Y * b.X));
        }
    }
}
