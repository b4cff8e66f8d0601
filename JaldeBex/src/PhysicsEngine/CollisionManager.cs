/*
 * Narrow-phase tests for pairs of physics bodies. The circle and rectangle tests return a new
 * CollisionManifold that, on contact, holds Collision, a unit normal from the first body toward
 * the second, and the overlap depth along that normal. Circles are placed at Location plus
 * AnchorPoint, while rectangles are boxes centred on Location alone. The polygon test reads and
 * narrows the penetration already in the manifold, so its caller must seed that field. Nothing
 * here moves a body.
 */
using System;
using LantaNo.PhysicsEngine.Bodies;
using Microsoft.Xna.Framework;

namespace LantaNo.PhysicsEngine
{
    //The result of a collision check: the normal points from A to B, penetration is how deep they overlap
    public class CollisionManifold
    {
        public PhysicsBody A { get; set; }
        public PhysicsBody B { get; set; }
        public Vector2 normal;
        public float penetration;
        public bool Collision { get; set; }

        public CollisionManifold(PhysicsBody a, PhysicsBody b)
        {
            A = a;
            B = b;
        }
    }

    public static class CollisionManager
    {
        private static Vector2 Center(PhysicsBody body)
        {
            return body.Location + body.AnchorPoint;
        }

        //A rectangle body keeps its size; it stands centred on its location
        private static Rectangle Bounds(PhysicsBody body)
        {
            // The float corners are cut to int toward zero, so a box can sit up to a pixel off its
            // location: a 5-wide body at X 10.7 starts at (int)8.2 = 8.
            return new Rectangle((int)(body.Location.X - body.Rectangle.Width / 2f), (int)(body.Location.Y - body.Rectangle.Height / 2f), body.Rectangle.Width, body.Rectangle.Height);
        }

        public static CollisionManifold CirclevsCircle(PhysicsBody a, PhysicsBody b)
        {
            var manifold = new CollisionManifold(a, b);
            Vector2 between = Center(b) - Center(a);
            float radii = a.Radius + b.Radius;
            // Squared lengths let a miss skip the square root. Touching exactly, at a distance
            // equal to the radii sum, counts as no collision.
            if (between.LengthSquared() >= radii * radii)
                return manifold;

            float distance = between.Length();
            manifold.Collision = true;
            manifold.penetration = radii - distance;
            // With radii 3 and 2 and centres (0,0) and (4,0): 16 < 25, so penetration is 1 and the
            // normal is (1,0). Coincident centres have no direction, so UnitX is used with the
            // full radii sum.
            manifold.normal = distance > 0 ? between / distance : Vector2.UnitX;
            return manifold;
        }

        public static CollisionManifold RectangleVsRectangle(PhysicsBody a, PhysicsBody b)
        {
            var manifold = new CollisionManifold(a, b);
            Rectangle boxA = Bounds(a), boxB = Bounds(b);
            Vector2 between = boxB.Center.ToVector2() - boxA.Center.ToVector2();
            float overlapX = (boxA.Width + boxB.Width) / 2f - Math.Abs(between.X);
            float overlapY = (boxA.Height + boxB.Height) / 2f - Math.Abs(between.Y);
            if (overlapX <= 0 || overlapY <= 0)
                return manifold;

            manifold.Collision = true;
            // The axis of least overlap is the shorter way out, and ties go to Y. For 10x10 boxes
            // centred at (0,0) and (8,3), overlapX is 2 and overlapY is 7, giving normal (1,0) and
            // penetration 2.
            if (overlapX < overlapY)
            {
                manifold.normal = new Vector2(between.X < 0 ? -1 : 1, 0);
                manifold.penetration = overlapX;
            }
            else
            {
                manifold.normal = new Vector2(0, between.Y < 0 ? -1 : 1);
                manifold.penetration = overlapY;
            }
            return manifold;
        }

        public static CollisionManifold RectangleVsCircle(PhysicsBody rectangle, PhysicsBody circle)
        {
            var manifold = new CollisionManifold(rectangle, circle);
            Rectangle box = Bounds(rectangle);
            Vector2 center = Center(circle);
            var closest = new Vector2(MathHelper.Clamp(center.X, box.Left, box.Right), MathHelper.Clamp(center.Y, box.Top, box.Bottom));
            Vector2 between = center - closest;

            if (between == Vector2.Zero)
            {//the circle's center is inside the rectangle: push it out through the nearest side
                Vector2 fromCenter = center - box.Center.ToVector2();
                float outX = box.Width / 2f - Math.Abs(fromCenter.X), outY = box.Height / 2f - Math.Abs(fromCenter.Y);
                manifold.Collision = true;
                manifold.normal = outX < outY ? new Vector2(fromCenter.X < 0 ? -1 : 1, 0) : new Vector2(0, fromCenter.Y < 0 ? -1 : 1);
                // For a 10x10 box at the origin and a circle of radius 2 at (3,1): outX is 2 and
                // outY is 4, so the normal is (1,0) and the penetration is 2 + 2 = 4.
                manifold.penetration = Math.Min(outX, outY) + circle.Radius;
                return manifold;
            }

            float distance = between.Length();
            if (distance >= circle.Radius)
                return manifold;

            manifold.Collision = true;
            // For the same box and a circle at (7,0) with radius 3: the closest point is (5,0) and
            // the distance is 2, giving normal (1,0) from rectangle to circle and penetration 1.
            manifold.normal = between / distance;
            manifold.penetration = circle.Radius - distance;
            return manifold;
        }

        //Separating axes over the faces of both polygons: true when no axis separates them,
        //leaving the axis of least overlap and its depth in the manifold
        public static bool InnerBodyCollision(CollisionManifold manifold, Polygon polygonA, Polygon polygonB)
        {
            foreach (var axis in Axes(polygonA, manifold.A, polygonB, manifold.B))
            {
                // Each projection is read as an interval with its minimum in X and its maximum in
                // Y, which the overlap formula below relies on.
                Vector2 projectionA = polygonA.project(manifold.A, axis);
                Vector2 projectionB = polygonB.project(manifold.B, axis);
                float overlap = Math.Min(projectionA.Y, projectionB.Y) - Math.Max(projectionA.X, projectionB.X);
                if (overlap <= 0)
                {
                    manifold.Collision = false;
                    return false;
                }
                // Comparing against the manifold's own penetration keeps the smallest overlap, so
                // that field must start above any real overlap. If a separating axis is found, the
                // values found so far stay in place.
                if (overlap < manifold.penetration)
                {
                    manifold.penetration = overlap;
                    manifold.normal = axis;
                }
            }
            manifold.Collision = true;
            return true;
        }

        private static System.Collections.Generic.IEnumerable<Vector2> Axes(Polygon polygonA, PhysicsBody bodyA, Polygon polygonB, PhysicsBody bodyB)
        {
            // TransformNormal applies only rotation, so each face normal is turned into world
            // space without the body's position. The axes are produced lazily, and parallel faces
            // are tested again.
            foreach (var face in polygonA.Faces)
                yield return Vector2.TransformNormal(face.Normal, bodyA.RotationMatrix);
            foreach (var face in polygonB.Faces)
                yield return Vector2.TransformNormal(face.Normal, bodyB.RotationMatrix);
        }
    }
}
