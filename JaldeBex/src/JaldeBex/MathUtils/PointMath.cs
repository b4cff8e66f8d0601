using Microsoft.Xna.Framework;


namespace JaldeBex.MathUtils
{
    public class PointMath
    {
        public static float GetDistanceBetweenPoints(Point A, Point B)
        {
            var totalDist = A - B;
            return (totalDist).ToVector2().Length();
        }
    }
}
