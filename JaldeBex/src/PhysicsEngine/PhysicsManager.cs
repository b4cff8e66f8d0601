/*
 * Steps a list of physics bodies: Update moves and turns each body, then tests each unordered pair
 * once whose layers match, choosing a circle, polygon, rectangle or mixed test from
 * CollisionManager. A hit goes to ResolveCollision, which applies an impulse along the manifold
 * normal, pushes the bodies apart with PositionalCorrection and raises ProcessCollisionCallback.
 * The bodies list is changed between calls, and the pair map is rebuilt on every Update.
 */
using LantaNo.PhysicsEngine.Bodies;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using JaldeBex.PhysicsEngine;

namespace LantaNo.PhysicsEngine
{
    public class PhysicsManager
    {
        public delegate void ProcessCollision(IPhysics bodyA, IPhysics bodyB);

        public PhysicsManager()
        {
            bodies = new List<PhysicsBody>();
            potentialCollisions = new Dictionary<PhysicsBody, List<PhysicsBody>>();
        }

        public List<PhysicsBody> bodies { get; set; }
        /// <summary>
        /// Maps each body to the bodies it was paired with in the current Update, so each unordered
        /// pair is tested once.
        /// </summary>
        public Dictionary<PhysicsBody, List<PhysicsBody>> potentialCollisions { get; set; }



        /// <summary>
        /// Raised from ResolveCollision with both bodies' EntityRef after a non-separating contact
        /// has been resolved.
        /// </summary>
        public event ProcessCollision ProcessCollisionCallback;

        public void AddBody(PhysicsBody newBody)
        {
            bodies.Add(newBody);
        }

        public void RemoveBody(PhysicsBody body)
        {
            // Counts are compared to throw when the body was not in the list.
            int bodyCount = bodies.Count;
            bodies.Remove(body);
            if (bodyCount == bodies.Count)
                throw new Exception("did not remove a body!");
        }

        public void Update(float elapsedTime)
        {
            // Cleared so pairs from the last step don't block this step's checks.
            this.potentialCollisions.Clear();
            List<PhysicsBody> doneChecking = new List<PhysicsBody>();
            //Update our location and check for location changes
            for (int i = 0; i < bodies.Count; i++)
            {
                PhysicsBody first = bodies[i];
                // The Location setter stores the old value in PreviousLocation.
                first.Location += first.Velocity * elapsedTime;
                // Damping is applied once per call, not scaled by elapsedTime: a factor of 0.9
                // turns a speed of 100 into 90.
                first.Velocity *= first.LinearDampening;//set our dampening on our velocity
                // Bodies that ignore collisions still move but neither turn nor take part in pair
                // tests.
                if (!first.IgnoreAllCollisions)
                {
                    if (first.Torque != 0)
                        first.AngularVelocity += first.Torque * (1 / first.RotationalResistance) * elapsedTime;
                    first.Rotation += first.AngularVelocity * elapsedTime;

                    //Check every other body for collision with our current body
                    for (int q = 0; q < bodies.Count; q++)
                    {
                        PhysicsBody second = bodies[q];
                        if (!second.IgnoreAllCollisions && !doneChecking.Contains(second))
                        {
                            if (first != second)
                            {
                                // The pair is recorded before the layer test, so when B later
                                // meets A it is skipped and only the earlier body's
                                // CollisionLayers decide whether the pair is tested.
                                if (potentialCollisions.ContainsKey(second) && potentialCollisions[second].Contains(first))
                                    continue;
                                if (potentialCollisions.ContainsKey(first))
                                    potentialCollisions[first].Add(second);
                                else
                                {
                                    potentialCollisions.Add(first, new List<PhysicsBody>());
                                    potentialCollisions[first].Add(second);
                                }

                                bool monitorsLayer = false;
                                foreach (int layer in first.CollisionLayers)
                                {
                                    if (layer == second.MyCollisionLayer)
                                    {
                                        monitorsLayer = true;
                                        break;
                                    }
                                    else if (monitorsLayer)
                                        break;
                                }
                                //Check if we should check our collisions for this entity has a collision layer of this particular layiner
                                if (monitorsLayer)
                                {
                                    if (first.BodyType == BodyType.Circle && second.BodyType == BodyType.Circle)
                                    {
                                        var manifold = CollisionManager.CirclevsCircle(first, second);
                                        if (manifold.Collision)
                                        {
                                            // Polygon tests run only when both bodies have
                                            // polygons and first is not FastMoving; otherwise the
                                            // circle manifold is resolved as it is.
                                            if (first.Polygons.Count > 0 && second.Polygons.Count > 0 && !first.FastMoving)
                                            {
                                                foreach (var polyFirst in first.Polygons)
                                                {
                                                    bool stopLooping = false;
                                                    foreach (var polySecond in second.Polygons)
                                                    {
                                                        // Reset before each polygon pair so a depth from an
                                                        // earlier pair does not carry into this test.
                                                        manifold.penetration = float.MaxValue;
                                                        stopLooping = CollisionManager.InnerBodyCollision(manifold, polyFirst, polySecond);
                                                        if (stopLooping)
                                                        {
                                                            // Flipping the normal to agree with this A-to-B
                                                            // vector makes it point from A toward B, which
                                                            // ResolveCollision needs.
                                                            var collisionVector = manifold.B.Location + manifold.B.AnchorPoint - (manifold.A.Location + manifold.A.AnchorPoint);
                                                            if (Vector2.Dot(manifold.normal, collisionVector) < 0)
                                                                manifold.normal = manifold.normal * -1;
                                                            ResolveCollision(manifold);
                                                            // The first colliding polygon pair is resolved and
                                                            // both loops stop, so a body pair is resolved at
                                                            // most once per step.
                                                            break;
                                                        }
                                                    }
                                                    if (stopLooping)
                                                        break;
                                                }
                                            }
                                            else
                                                ResolveCollision(manifold);
                                        }
                                    }
                                    else if
                                    (first.BodyType == BodyType.Rectangle && second.BodyType == BodyType.Rectangle)
                                    {
                                        var manifold = CollisionManager.RectangleVsRectangle(first, second);
                                        if (manifold.Collision)
                                        {
                                            ResolveCollision(manifold);
                                        }
                                    }
                                    else if (first.BodyType == BodyType.Rectangle && second.BodyType == BodyType.Circle)
                                    {
                                        var manifold = CollisionManager.RectangleVsCircle(first, second);
                                        if (manifold.Collision)
                                        {
                                            ResolveCollision(manifold);
                                        }
                                    }
                                    else if (first.BodyType == BodyType.Circle && second.BodyType == BodyType.Rectangle)
                                    {
                                        // Arguments are swapped so RectangleVsCircle always gets
                                        // the rectangle first.
                                        var manifold = CollisionManager.RectangleVsCircle(second, first);
                                        if (manifold.Collision)
                                        {
                                            ResolveCollision(manifold);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void ResolveCollision(CollisionManifold manifold)
        {

            //Calculate the information needed for the resolution of the physics
            float dotRelativeVelocity = (Vector2.Dot(manifold.B.Velocity - manifold.A.Velocity, manifold.normal));
            // A positive value means the bodies already move apart along the normal, so nothing
            // changes and the callback is not raised.
            if (dotRelativeVelocity > 0)
            {
                return;
            }
            var e = Math.Min(manifold.A.Restitution, manifold.B.Restitution);
            var j = -(1 + e) * dotRelativeVelocity;
            // Example: A at rest, B at (-10,0), normal (1,0), e 0.5, both InvMass 0.01: j = 15 /
            // 0.02 = 750, so A ends at (-7.5,0) and B at (-2.5,0). The InvMass sum divides, so one
            // body needs nonzero InvMass.
            j /= manifold.A.InvMass + manifold.B.InvMass;
            var Impulse = j * manifold.normal;

            // A body with InvMass 0, as non-dynamic bodies get, keeps its velocity.
            manifold.A.Velocity -= manifold.A.InvMass * Impulse;
            manifold.B.Velocity += manifold.B.InvMass * Impulse;

            PositionalCorrection(manifold);
            if (ProcessCollisionCallback != null)
            {
                ProcessCollisionCallback.Invoke(manifold.A.EntityRef, manifold.B.EntityRef);
            }
        }

        private float PythagoreanSolve(float a, float b)
        {
            return (float)(Math.Sqrt(a * a + b * b));
        }

        public void PositionalCorrection(CollisionManifold manifold)
        {
            const float k_slop = 0.01f;//the penetration allowance
            const float percent = .8f; //the penetration percentage that should be corrected
            // Only depth beyond the slop is corrected, 80% of it, split by inverse mass: depth
            // 1.01 with both InvMass 0.01 moves each body 0.4; with one InvMass 0, the other moves
            // 0.8.
            Vector2 correction = (Math.Max(manifold.penetration - k_slop, 0.0f) / (manifold.A.InvMass + manifold.B.InvMass)) * percent * manifold.normal;
            manifold.A.Location -= manifold.A.InvMass * correction;
            manifold.B.Location += manifold.B.InvMass * correction;
        }


        //begine box on box collisions
        private float CrossProduct(Vector2 a, Vector2 b)
        {
            // Scalar 2D cross product, e.g. (1,0) and (0,1) give 1.
            return ((a.X * b.Y) - (a.Y * b.X));
        }

        private Vector2 CrossProduct(Vector2 a, float s)
        {
            // Vector crossed with scalar s: (1,0) with s 1 gives (0,-1).
            return new Vector2(
                s * a.Y,
                -s * a.X
            );
        }

        private Vector2 CrossProduct(float s, Vector2 a)
        {
            // Scalar crossed with vector: s 1 with (1,0) gives (0,1), the opposite turn.
            return new Vector2(
                -s * a.Y,
                s * a.X
            );
        }

        private bool BiasGreaterThan(float a, float b)
        {
            // True when a roughly reaches b: a 0.96 and b 1 gives 0.96 >= 0.9596, so true.
            return (a >= b * 0.95f + a * 0.01f);
        }

        /// <summary>
        /// Clips face against the line n·x = c, keeping endpoints on or behind it plus the crossing
        /// point when they straddle it, writes the result back into face and returns the count
        /// kept. Example: n (1,0), c 1, face (0,0)-(2,0): d1 -1, d2 1, alpha 0.5, face becomes
        /// (0,0)-(1,0), returns 2. Both endpoints in front returns 0 with face unchanged.
        /// </summary>
        private int Clip(Vector2 n, float c, Face face)
        {
            int sp = 0;
            Face face2 = new Face();
            face2.PointA = face.PointA;
            face2.PointB = face.PointB;
            face2.CalculateNormal();
            // Retrieve distances from each endpoint to the line
            // d = ax + by - c
            float d1 = Vector2.Dot(n, face.PointA) - c;
            float d2 = Vector2.Dot(n, face.PointB) - c;

            // If negative (behind plane) clip
            if (d1 <= 0.0f)
            {
                if (sp == 0)
                    face2.PointA = face.PointA;
                sp++;
            }
            if (d2 <= 0.0f)
            {
                if (sp == 0)
                    face2.PointA = face.PointB;
                else
                    face2.PointB = face.PointB;
                sp++;
            }

            // If the points are on different sides of the plane
            if (d1 * d2 < 0.0f)
            {
                // Push interesection point
                float alpha = d1 / (d1 - d2);
                if (sp == 0)
                    face2.PointA = face.PointA + alpha * (face.PointB - face.PointA);
                else
                    face2.PointB = face.PointA + alpha * (face.PointB - face.PointA);

                sp++;
            }
            face.PointA = face2.PointA;
            face.PointB = face2.PointB;
            return sp;
        }
        //end box on box collisions
    }
}
