using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using PhysicsEngine.Files;
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeBex.Content;
using JaldeBex.PhysicsEngine;

namespace LantaNo.PhysicsEngine.Bodies
{
    /// <summary>
    /// A collision body: a circle (Radius) or a rectangle (Rectangle), with optional polygons for
    /// finer tests. InvMass and InverseInertia are 0 for static bodies, so impulses leave them
    /// where they are.
    /// </summary>
    public class PhysicsBody
    {
        //Mass is the resistance to linear velocity (how much force it takes to get it moving at a given rate)
        private int mass;
        //The Inverse of Mass
        private float invMass;

        private float density;

        private float rotation;

        private Vector2 location;
        [JsonIgnore]
        public IPhysics EntityRef {get;set;}

        private int radius;

        public bool IgnoreAllCollisions { get; set; }

        public List<Vector2> locations { get; set; }

        public Vector2 PreviousLocation { get; set; }

        public Vector2 DesiredLocation { get; set; }

        public bool FastMoving { get; set; }
        //This is the point the rotation occurs around (Such as the parent body
        public Vector2 AnchorPoint { get; set; }

        //The type of Physics Body this is (Circle or Rectangle etc)
        public BodyType BodyType { get; set; }

        /// <summary>
        /// Setting Radius recomputes Mass, so Dynamic, BodyType, Density and Rectangle must already
        /// be set for the mass to use them.
        /// </summary>
        public int Radius//this is the line from the center X/Y of the PhysicsBody to the radius of the circle
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
                computeMass();
            }
        }

        public Vector2 Location//the X/Y location of the manifold
        {
            get { return location; }

            set
            {
                // Every set shifts the old value into PreviousLocation. The first set in a
                // constructor leaves it at the zero vector.
                PreviousLocation = location;
                location = value;
            }
        }

        //This is the rectangle for the object for a Rectangle type body
        public Rectangle Rectangle { get; set; }

        public Vector2 Velocity { get; set; }//the velocity of the X/Y axis

        public float Restitution { get; set; }//how bouncy the entity is

        public float Rotation
        {
            //Sets our rotation and then calculates our rotation matrix so we can perform rotations
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
                RotationMatrix = Matrix.CreateRotationZ(value);
            }
        }//the number of radians this object is rotated at

        public Matrix RotationMatrix { get; set; }

        public float Inertia { get; set; }//this is the Moment of Inertia, or the rotational density

        public float InverseInertia { get; set; }//this is the inverse of the Moment of Inertia, or the rotational density

        public Vector2 Force { get; set; }//this is the force being applied to it

        public bool Dynamic { get; set; }//this is only used to determine wheter or not we should calculate mass.

        public int MyCollisionLayer { get; set; } //Represents the collision layer this body exists on

        public List<int> CollisionLayers { get; set; }//these are the layers this body is monitoring

        public float staticFriction { get; set; }//this is the amount of friction that should be applied when the object is not moving

        public float dynamicFriction { get; set; }//this is the amount of friction that should be applied when the object is moving

        public float AngularVelocity { get; set; }//This is the velocity of the turning of a body

        public float Torque { get; set; }//This is the force of a rotation

        public float RotationalResistance { get; set; }

        public float LinearDampening { get; set; }

        public List<Polygon> Polygons { get; set; }

        /// <summary>
        /// A mass of 0 gives an InvMass of 0, which means impulses and positional corrections never
        /// move the body.
        /// </summary>
        public int Mass
        {
            get { return mass; }
            private set
            {
                mass = value;
                if (mass == 0)
                { invMass = 0; }
                else
                { invMass = 1f / mass; }
            }
        }

        public float Density
        {
            get { return density; }
            set { density = value; }
        }

        public float InvMass
        {
            get { return invMass; }
        }

        /// <summary>
        /// Radius is not set here, so Mass stays 0 until Radius is assigned.
        /// </summary>
        public PhysicsBody(Vector2 location, IPhysics reference)
        {//used to generate Circular collision layers
            this.BodyType = BodyType.Circle;
            Location = location;
            Rotation = 0f;//its polygons stand unrotated until the first update turns them
            Velocity = Vector2.Zero;
            CollisionLayers = new List<int>();
            Polygons = new List<Polygon>();
            locations = new List<Vector2>();
            EntityRef = reference;
        }

        /// <summary>
        /// The rectangle is centred on location: (100,50) with dimensions (20,10) gives a rectangle
        /// at (90,45). Radius is set while Dynamic is still false, so Mass stays 0 until Radius is
        /// set again.
        /// </summary>
        public PhysicsBody(Vector2 location, Point dimensions)
        {//used to generate Rectangular collision layers
            this.BodyType = BodyType.Rectangle;
            Location = location;
            Radius = 0;
            Point convert = (location - (dimensions.ToVector2() / 2)).ToPoint();
            Rectangle = new Rectangle(convert.X, convert.Y, dimensions.X, dimensions.Y);
            CollisionLayers = new List<int>();
            Polygons = new List<Polygon>();
            locations = new List<Vector2>();
        }

        /// <summary>
        /// Leaves CollisionLayers and Polygons null; they must be assigned before
        /// PhysicsManager.Update reaches this body.
        /// </summary>
        public PhysicsBody()
        {
        }

        /// <summary>
        /// Added straight to Velocity; mass is not applied here.
        /// </summary>
        public void ApplyLinearImpulse(Vector2 results)
        {
            Velocity = Velocity + results;
        }

        /// <summary>
        /// Mass is truncated to int. For a circle of radius 10 and density 0.5: (int)(π·100·0.5) =
        /// 157, and Inertia = 15700. A rectangle ignores density: 20x10 gives Mass 200 and Inertia
        /// 40000.
        /// </summary>
        private void computeMass()
        {
            if (Dynamic)
            {
                switch (BodyType)
                {
                    case BodyType.Circle:
                        Mass = (int)(Math.PI * Radius * Radius * density);
                        Inertia = Mass * Radius * Radius;
                        InverseInertia = Inertia > 0.0f ? 1.0f / Inertia : 0.0f;
                        break;
                    case BodyType.Rectangle:
                        Mass = Rectangle.Width * Rectangle.Height;
                        Inertia = Mass * Mass;
                        InverseInertia = Inertia > 0.0f ? 1.0f / Inertia : 0.0f;
                        break;
                }
            }
            else
            {
                Mass = 0;
            }
        }

        /// <summary>
        /// Vertices are multiplied by scale. Each face joins a vertex to the next, and a last face
        /// closes back to the first. Vertices gets each vertex once, in order.
        /// </summary>
        public void BuildFaces(Bodydef configDef, float scale)
        {
            int largest = 0;
            //We clear out anything home-built
            Polygons.Clear();
            //Store the faces
            foreach (PolygonData x in configDef.Bodies.Body.Fixture.Polygons.Polygon)
            {
                Polygon newPoly = new Polygon(this);

                for (int i = 0; i < x.Vertex.Count; i++)
                {
                    //This is to determine the biggest radius
                    if (Math.Abs((float)Convert.ToDouble(x.Vertex[i].X) * scale) > largest)
                        largest = (int)Math.Abs((float)Convert.ToDouble(x.Vertex[i].X) * scale);
                    if (Math.Abs((float)Convert.ToDouble(x.Vertex[i].Y) * scale) > largest)
                        largest = (int)Math.Abs((float)Convert.ToDouble(x.Vertex[i].Y) * scale);

                    // The face from the last vertex back to the first is added after this loop.
                    if ((i + 1) < x.Vertex.Count)
                    {
                        Face face = new Face();

                        face.PointA = new Vector2((float)Convert.ToDouble(x.Vertex[i].X), (float)Convert.ToDouble(x.Vertex[i].Y)) * scale;
                        //Store our polygons vertices for Furthest Point calculations
                        newPoly.Vertices.Add(face.PointA);
                        face.PointB = new Vector2((float)Convert.ToDouble(x.Vertex[i + 1].X), (float)Convert.ToDouble(x.Vertex[i + 1].Y)) * scale;

                        face.CalculateNormal();
                        newPoly.Faces.Add(face);
                    }
                }
                //the this handles the AB lines
                Face ab = new Face();
                // Needs at least one vertex; an empty Vertex list throws here.
                ab.PointB = new Vector2((float)Convert.ToDouble(x.Vertex[0].X), (float)Convert.ToDouble(x.Vertex[0].Y)) * scale;
                ab.PointA =
                    new Vector2((float)Convert.ToDouble(x.Vertex[x.Vertex.Count - 1].X),
                        (float)Convert.ToDouble(x.Vertex[x.Vertex.Count - 1].Y)) * scale;
                //Store our polygons vertices for Furthest Point calculations
                newPoly.Vertices.Add(ab.PointA);

                ab.CalculateNormal();
                newPoly.Faces.Add(ab);
                //add the current polgon we built
                //Add the polygon to the body
                Polygons.Add(newPoly);
                // largest carries across polygons, so the final Radius covers them all: a furthest
                // coordinate of 30 at scale 2 gives 70. Setting Radius also recomputes Mass.
                this.Radius = largest + 10;//This is the buffer region around our polygon that will allow us to 
                //use cirle coliision checking before using the slower poly collision checking

            }
        }
    }
}
