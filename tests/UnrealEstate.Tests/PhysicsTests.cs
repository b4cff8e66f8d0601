using System.Collections.Generic;
using System.IO;
using JaldeBex.Content;
using JaldeBex.PhysicsEngine;
using JaldeBex.PhysicsEngine.Utils;
using LantaNo.PhysicsEngine;
using LantaNo.PhysicsEngine.Bodies;
using LantaNo.PhysicsEngine.Files;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace UnrealEstate.Tests
{
    public class PhysicsTests
    {
        private class Thing : IPhysics
        {
            public PhysicsBody Body { get; set; }
            public float Scale { get; set; } = 1f;
        }

        // A 20x20 square body on the given layer, monitoring the given layers
        private static string Definition(int layer, string monitors) => $@"<Bodydef><Bodies><Body>
  <Dynamic>true</Dynamic><FastMoving>false</FastMoving><Width>20</Width><Height>20</Height>
  <Fixture><Density>1</Density><Restitution>1</Restitution><LinearDampening>1</LinearDampening>
    <AnchorPoint><RelX>10</RelX><RelY>10</RelY></AnchorPoint>
    <CollisionLayers>{monitors}</CollisionLayers><MyCollisionLayer>{layer}</MyCollisionLayer>
    <StaticFriction>0.5</StaticFriction><DynamicFriction>0.3</DynamicFriction>
    <Polygons><Polygon><Vertex X=""-10"" Y=""-10"" /><Vertex X=""10"" Y=""-10"" /><Vertex X=""10"" Y=""10"" /><Vertex X=""-10"" Y=""10"" /></Polygon></Polygons>
  </Fixture></Body></Bodies></Bodydef>";

        private static (Thing, Thing, PhysicsManager, List<(IPhysics, IPhysics)>) TwoBodiesMeeting(string definitionA, string definitionB)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "a.xml"), definitionA);
            File.WriteAllText(Path.Combine(folder, "b.xml"), definitionB);
            var cache = new AdvancedContentCache(new ContentManager(new GameServiceContainer()), null, new PhysicsFileReader());
            cache.CachePhysics("a", Path.Combine(folder, "a.xml"));
            cache.CachePhysics("b", Path.Combine(folder, "b.xml"));

            var a = new Thing();
            var b = new Thing();
            PhysicsHelper.buildOutPhysicsObject(a, new Vector2(0, 0), cache.PhysicsBodydef("a"));
            PhysicsHelper.buildOutPhysicsObject(b, new Vector2(100, 0), cache.PhysicsBodydef("b"));
            a.Body.Velocity = new Vector2(10, 0);
            b.Body.Velocity = new Vector2(-10, 0);

            var manager = new PhysicsManager();
            var collisions = new List<(IPhysics, IPhysics)>();
            manager.ProcessCollisionCallback += (first, second) => collisions.Add((first, second));
            manager.AddBody(a.Body);
            manager.AddBody(b.Body);
            for (int step = 0; step < 10; step++)
                manager.Update(0.5f);
            return (a, b, manager, collisions);
        }

        [Fact]
        public void BodiesFromADefinitionFileMeetOnAMonitoredLayerAndBounceApart()
        {
            var (a, b, _, collisions) = TwoBodiesMeeting(Definition(1, "1"), Definition(1, "1"));

            Assert.NotEmpty(collisions);
            Assert.True(a.Body.Velocity.X < 0, "A bounced back");
            Assert.True(b.Body.Velocity.X > 0, "B bounced back");
            Assert.True(a.Body.Location.X < b.Body.Location.X);
            Assert.Equal(0.5f, a.Body.staticFriction);
        }

        [Fact]
        public void BodiesOnLayersThatDoNotMonitorEachOtherPassThrough()
        {
            var (a, b, _, collisions) = TwoBodiesMeeting(Definition(1, "1"), Definition(2, "2"));

            Assert.Empty(collisions);
            Assert.Equal(new Vector2(50, 0), a.Body.Location);
            Assert.Equal(new Vector2(50, 0), b.Body.Location);
        }

        private static PhysicsBody Circle(Vector2 location, int radius)
        {
            return new PhysicsBody(location, (IPhysics)null) { Radius = radius };
        }

        [Fact]
        public void CircleAgainstCircle()
        {
            var touching = CollisionManager.CirclevsCircle(Circle(new Vector2(0, 0), 10), Circle(new Vector2(15, 0), 10));
            Assert.True(touching.Collision);
            Assert.Equal(new Vector2(1, 0), touching.normal);
            Assert.Equal(5f, touching.penetration);

            Assert.False(CollisionManager.CirclevsCircle(Circle(new Vector2(0, 0), 10), Circle(new Vector2(0, 25), 10)).Collision);
        }

        [Fact]
        public void RectangleAgainstRectangleTakesTheAxisOfLeastOverlap()
        {
            var a = new PhysicsBody(new Vector2(0, 0), new Point(20, 20));
            var b = new PhysicsBody(new Vector2(0, 0), new Point(20, 20)) { Location = new Vector2(4, 15) };

            var manifold = CollisionManager.RectangleVsRectangle(a, b);
            Assert.True(manifold.Collision);
            Assert.Equal(new Vector2(0, 1), manifold.normal);
            Assert.Equal(5f, manifold.penetration);

            b.Location = new Vector2(30, 0);
            Assert.False(CollisionManager.RectangleVsRectangle(a, b).Collision);
        }

        [Fact]
        public void RectangleAgainstCircleOutsideAndInside()
        {
            var box = new PhysicsBody(new Vector2(0, 0), new Point(20, 20));

            var edge = CollisionManager.RectangleVsCircle(box, Circle(new Vector2(0, 15), 10));
            Assert.True(edge.Collision);
            Assert.Equal(new Vector2(0, 1), edge.normal);
            Assert.Equal(5f, edge.penetration);

            var inside = CollisionManager.RectangleVsCircle(box, Circle(new Vector2(-8, 0), 4));
            Assert.True(inside.Collision);
            Assert.Equal(new Vector2(-1, 0), inside.normal);
            Assert.Equal(6f, inside.penetration);

            Assert.False(CollisionManager.RectangleVsCircle(box, Circle(new Vector2(25, 25), 5)).Collision);
        }

        [Fact]
        public void PolygonsOverlapUnlessAnAxisSeparatesThem()
        {
            var (a, b, _, _) = TwoBodiesMeeting(Definition(1, "1"), Definition(2, "2"));
            a.Body.Location = new Vector2(0, 0);
            b.Body.Location = new Vector2(15, 0);
            var manifold = new CollisionManifold(a.Body, b.Body) { penetration = float.MaxValue };

            Assert.True(CollisionManager.InnerBodyCollision(manifold, a.Body.Polygons[0], b.Body.Polygons[0]));
            Assert.Equal(5f, manifold.penetration, 3);
            Assert.Equal(0f, manifold.normal.Y, 3);

            b.Body.Location = new Vector2(25, 0);
            manifold.penetration = float.MaxValue;
            Assert.False(CollisionManager.InnerBodyCollision(manifold, a.Body.Polygons[0], b.Body.Polygons[0]));
        }
    }
}
