using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace LantaNo.PhysicsEngine.Bodies
{
    /// <summary>
    /// Vertices are local offsets that are rotated and moved into world space only when projected.
    /// </summary>
    public class Polygon
    {
        //List of our lines used for drawing and defining the points of our body
        public List<Face> Faces;
        //The list of our vertices. This is our furthest points away from the center X/Y of our entity
        public List<Vector2> Vertices { get; set; }

        [JsonIgnore]//JSON will freak out when we try and have a collision layer point to our body, so we ignore this as we already know what bodyref is.
        public PhysicsBody bodyRef { get; set; }
        public Polygon(PhysicsBody bodyRef)
        {
            Faces = new List<Face>();
            Vertices = new List<Vector2>();
            this.bodyRef = bodyRef;
        }

        /// <summary>
        /// Returns the shadow of the world-space polygon on the axis, with the minimum in X and the
        /// maximum in Y. Needs at least one vertex, because it reads Vertices[0].
        /// </summary>
        internal Vector2 project(PhysicsBody body, Vector2 axis)
        {
            float min = Vector2.Dot(Vector2.Transform(Vertices[0], body.RotationMatrix) + body.Location, axis);
            float max = min;

            foreach (Vector2 vert in Vertices)
            {
                float vertAmount = Vector2.Dot(Vector2.Transform(vert, body.RotationMatrix) + body.Location, axis);
                if (vertAmount < min)
                {
                    min = vertAmount;
                }
                else if (vertAmount > max)
                {
                    max = vertAmount;
                }
            }
            return new Vector2(min, max);
        }

        /// <summary>
        /// Same as project, but placed at DesiredLocation, so a move can be tested before the body
        /// is put there.
        /// </summary>
        internal Vector2 projectDesired(PhysicsBody body, Vector2 axis)
        {
            float min = Vector2.Dot(Vector2.Transform(Vertices[0], body.RotationMatrix) + body.DesiredLocation, axis);
            float max = min;

            foreach (Vector2 vert in Vertices)
            {
                float vertAmount = Vector2.Dot(Vector2.Transform(vert, body.RotationMatrix) + body.DesiredLocation, axis);
                if (vertAmount < min)
                {
                    min = vertAmount;
                }
                else if (vertAmount > max)
                {
                    max = vertAmount;
                }
            }
            return new Vector2(min, max);

        }
    }
}
