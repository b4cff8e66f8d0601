/*
 * Turns a parsed Bodydef into a live PhysicsBody on an entity. buildOutPhysicsObject creates the
 * body and copies each configured value, converting the config's fields to numbers and flags;
 * UpdatePhysicsObjectScale redoes only the parts that depend on entity.Scale, on a body that
 * buildOutPhysicsObject has already made.
 */
using System;
using System.Linq;
using LantaNo.PhysicsEngine.Bodies;
using Microsoft.Xna.Framework;
using PhysicsEngine.Files;
using Vector2 = Microsoft.Xna.Framework.Vector2;


namespace JaldeBex.PhysicsEngine.Utils
{
    public class PhysicsHelper
    {


        public static void buildOutPhysicsObject(IPhysics entity, Vector2 position, Bodydef configDef)
        {
            entity.Body = new PhysicsBody(position, entity);
            entity.Body.EntityRef = entity;
            // Setting Location again makes PreviousLocation equal the start position instead of
            // the zero left by the constructor.
            entity.Body.Location = position;
            entity.Body.Dynamic = Convert.ToBoolean(configDef.Bodies.Body.Dynamic);
            entity.Body.FastMoving = Convert.ToBoolean(configDef.Bodies.Body.FastMoving);
            entity.Body.Density = (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.Density);
            entity.Body.Restitution = (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.Restitution);
            entity.Body.LinearDampening = (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.LinearDampening);
            if (configDef.Bodies.Body.Fixture.AnchorPoint != null)
            {
                Vector2 start = new Vector2((float)Convert.ToDouble(configDef.Bodies.Body.Width), (float)Convert.ToDouble(configDef.Bodies.Body.Height));
                start = start / 2;
                // The relative point is shifted to be centre-based, then scaled: width 64, height
                // 32, RelX 40, RelY 16 and scale 2 give (16, 0).
                entity.Body.AnchorPoint = ((new Vector2((float)Convert.ToDouble(configDef.Bodies.Body.Fixture.AnchorPoint.RelX), (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.AnchorPoint.RelY))) - start) * entity.Scale;
            }
            var collisionLayers =
                configDef.Bodies.Body.Fixture.CollisionLayers.Split(new char[] { ',' }).ToList();
            entity.Body.MyCollisionLayer = Convert.ToInt16(configDef.Bodies.Body.Fixture.MyCollisionLayer);
            // Splitting an empty CollisionLayers string yields one empty entry, so no layers are
            // added; "1,3" adds layers 1 and 3.
            if (collisionLayers[0] != "")
            {
                foreach (var layer in collisionLayers)
                {
                    entity.Body.CollisionLayers.Add(Convert.ToInt16(layer));
                }
            }
            // BuildFaces sets Radius, whose setter recomputes mass from Dynamic and Density, so
            // those must be set first.
            entity.Body.BuildFaces(configDef, entity.Scale);
            entity.Body.staticFriction = (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.StaticFriction);
            entity.Body.dynamicFriction = (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.DynamicFriction);
        }


        public static void UpdatePhysicsObjectScale(IPhysics entity, Vector2 position, Bodydef configDef)
        {
            if (configDef.Bodies.Body.Fixture.AnchorPoint != null)
            {
                Vector2 start = new Vector2((float)Convert.ToDouble(configDef.Bodies.Body.Width), (float)Convert.ToDouble(configDef.Bodies.Body.Height));
                start = start / 2;
                entity.Body.AnchorPoint = ((new Vector2((float)Convert.ToDouble(configDef.Bodies.Body.Fixture.AnchorPoint.RelX), (float)Convert.ToDouble(configDef.Bodies.Body.Fixture.AnchorPoint.RelY))) - start) * entity.Scale;
            }
            // Rebuilding the faces also resets Radius and so recomputes mass at the new scale.
            entity.Body.BuildFaces(configDef, entity.Scale);
        }
    }
}
