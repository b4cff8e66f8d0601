/*
 * Straight-line distance between two integer points, e.g. (0,0) and (3,4) give 5.
 */
using Microsoft.Xna.Framework;


namespace JaldeBex.MathUtils
{
    public class PointMath
    {
        public static float GetDistanceBetweenPoints(Point A, Point B)
        {
            return (A - B).ToVector2().Length();
        }
    }
}
