/*
 * Tests the physics engine end to end and piece by piece. Body definitions are written as XML into
 * a temporary folder, read through AdvancedContentCache with PhysicsFileReader, built into bodies
 * by PhysicsHelper and stepped by a PhysicsManager whose collision callback is recorded.
 * Definition, TwoBodies and TwoBodiesMeeting build on one another, so each scene test only picks
 * layers, shapes, places and speeds. The later tests call the CollisionManager shape checks
 * directly, with numbers that can be checked by hand.
 */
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
        /// <summary>
        /// Smallest IPhysics owner: buildOutPhysicsObject fills in Body, which the tests then read
        /// and steer.
        /// </summary>
        private class Thing : IPhysics
        {
            public PhysicsBody Body { get; set; }
            public float Scale { get; set; } = 1f;
        }

        /// <summary>
        /// Corners at ±10 on each axis, so the polygon matches the 20 by 20 Width and Height in
        /// Definition.
        /// </summary>
        private const string Square = @"<Vertex X=""-10"" Y=""-10"" /><Vertex X=""10"" Y=""-10"" /><Vertex X=""10"" Y=""10"" /><Vertex X=""-10"" Y=""10"" />";

        // A 20x20 body on the given layer, monitoring the given layers, with a square polygon unless another is given
        private static string Definition(int layer, string monitors, bool dynamic = true, string vertices = Square) => $@"<Bodydef><Bodies><Body>
  <Dynamic>{dynamic.ToString().ToLower()}</Dynamic><FastMoving>false</FastMoving><Width>20</Width><Height>20</Height>
  <Fixture><Density>1</Density><Restitution>1</Restitution><LinearDampening>1</LinearDampening>
    <AnchorPoint><RelX>10</RelX><RelY>10</RelY></AnchorPoint>
    <CollisionLayers>{monitors}</CollisionLayers><MyCollisionLayer>{layer}</MyCollisionLayer>
    <StaticFriction>0.5</StaticFriction><DynamicFriction>0.3</DynamicFriction>
    <Polygons><Polygon>{vertices}</Polygon></Polygons>
  </Fixture></Body></Bodies></Bodydef>";

        // Two bodies from their definition files at the given places, moving at the given velocities, in one manager
        private static (Thing, Thing, PhysicsManager, List<(IPhysics, IPhysics)>) TwoBodies(string definitionA, Vector2 atA, Vector2 velocityA,
            string definitionB, Vector2 atB, Vector2 velocityB)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, "a.xml"), definitionA);
            File.WriteAllText(Path.Combine(folder, "b.xml"), definitionB);
            // The keys a and b given to CachePhysics are the names PhysicsBodydef looks up below.
            var cache = new AdvancedContentCache(new ContentManager(new GameServiceContainer()), null, new PhysicsFileReader());
            cache.CachePhysics("a", Path.Combine(folder, "a.xml"));
            cache.CachePhysics("b", Path.Combine(folder, "b.xml"));

            var a = new Thing();
            var b = new Thing();
            // Builds each body at its place and hangs it on the Thing, so Body is set by the time
            // velocities are assigned.
            PhysicsHelper.buildOutPhysicsObject(a, atA, cache.PhysicsBodydef("a"));
            PhysicsHelper.buildOutPhysicsObject(b, atB, cache.PhysicsBodydef("b"));
            a.Body.Velocity = velocityA;
            b.Body.Velocity = velocityB;

            var manager = new PhysicsManager();
            var collisions = new List<(IPhysics, IPhysics)>();
            // Every pair reported through ProcessCollisionCallback is appended in order, so tests
            // can count collisions per Update.
            manager.ProcessCollisionCallback += (first, second) => collisions.Add((first, second));
            manager.AddBody(a.Body);
            manager.AddBody(b.Body);
            return (a, b, manager, collisions);
        }

        private static (Thing, Thing, PhysicsManager, List<(IPhysics, IPhysics)>) TwoBodiesMeeting(string definitionA, string definitionB)
        {
            // A starts at 0 moving +10 and B at 100 moving −10. Ten steps of 0.5 make 5 time
            // units, so unhindered each travels 50 and both reach x = 50.
            var bodies = TwoBodies(definitionA, new Vector2(0, 0), new Vector2(10, 0), definitionB, new Vector2(100, 0), new Vector2(-10, 0));
            for (int step = 0; step < 10; step++)
                bodies.Item3.Update(0.5f);
            return bodies;
        }

        [Fact]
        public void BodiesFromADefinitionFileMeetOnAMonitoredLayerAndBounceApart()
        {
            // Both bodies sit on layer 1 and monitor it, so they must collide. The asserts check
            // that each reverses, that they stay in order along x, and that friction 0.5 came
            // through from the file.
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
            // Neither layer monitors the other, so nothing is reported and both end at exactly x =
            // 50, as traced above.
            var (a, b, _, collisions) = TwoBodiesMeeting(Definition(1, "1"), Definition(2, "2"));

            Assert.Empty(collisions);
            Assert.Equal(new Vector2(50, 0), a.Body.Location);
            Assert.Equal(new Vector2(50, 0), b.Body.Location);
        }

        [Fact]
        public void ACollisionIsResolvedOnceAFrameAndAStaticBodyLetsALeavingBodyGo()
        {
            // two bodies at rest that overlap: the pair is resolved once, not once from each side
            var (_, _, resting, collisions) = TwoBodies(Definition(1, "1"), new Vector2(0, 0), Vector2.Zero, Definition(1, "1"), new Vector2(15, 0), Vector2.Zero);
            // A step of 0 moves nothing, so only the overlap of 5 between centres 0 and 15 is
            // handled, and that pair must give exactly one callback.
            resting.Update(0f);
            Assert.Single(collisions);

            // a body that overlaps a static one but already moves away from it keeps moving away
            var (leaving, _, manager, none) = TwoBodies(Definition(1, "1"), new Vector2(0, 0), new Vector2(-10, 0), Definition(1, "1", false), new Vector2(15, 0), Vector2.Zero);
            // A moves at −10, away from static B. With a zero step there must be no callback, and
            // A's velocity must stay (−10, 0).
            manager.Update(0f);
            Assert.Empty(none);
            Assert.Equal(new Vector2(-10, 0), leaving.Body.Velocity);
        }

        [Fact]
        public void ABodyIsMetAtTheLastVertexOfItsPolygon()
        {
            // a triangle whose last vertex reaches 40 to the right, 45 from a square that that vertex overlaps
            var triangle = @"<Vertex X=""-10"" Y=""-10"" /><Vertex X=""-10"" Y=""10"" /><Vertex X=""40"" Y=""0"" />";
            // The triangle's tip at x = 40 lies 5 inside the square's left edge at 35, while its
            // other vertices stay at −10. Only the tip can produce the single collision.
            var (_, _, manager, collisions) = TwoBodies(Definition(1, "1", true, triangle), new Vector2(0, 0), Vector2.Zero, Definition(1, "1"), new Vector2(45, 0), Vector2.Zero);
            manager.Update(0f);
            Assert.Single(collisions);
        }

        private static PhysicsBody Circle(Vector2 location, int radius)
        {
            return new PhysicsBody(location, (IPhysics)null) { Radius = radius };
        }

        [Fact]
        public void CircleAgainstCircle()
        {
            // Centres 15 apart with radii summing to 20 give penetration 5. The normal points from
            // the first circle toward the second along +x.
            var touching = CollisionManager.CirclevsCircle(Circle(new Vector2(0, 0), 10), Circle(new Vector2(15, 0), 10));
            Assert.True(touching.Collision);
            Assert.Equal(new Vector2(1, 0), touching.normal);
            Assert.Equal(5f, touching.penetration);

            // Centres 25 apart against a radius sum of 20 leave a gap of 5, so there is no
            // collision.
            Assert.False(CollisionManager.CirclevsCircle(Circle(new Vector2(0, 0), 10), Circle(new Vector2(0, 25), 10)).Collision);
        }

        [Fact]
        public void RectangleAgainstRectangleTakesTheAxisOfLeastOverlap()
        {
            var a = new PhysicsBody(new Vector2(0, 0), new Point(20, 20));
            // Offset (4, 15) gives an x overlap of 20 − 4 = 16 and a y overlap of 20 − 15 = 5. The
            // smaller y overlap wins: normal (0, 1), penetration 5.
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

            // The circle centre is 15 above the box centre with radius 10. The expected 5 is what
            // remains of the radius past the box edge, which lies 10 out.
            var edge = CollisionManager.RectangleVsCircle(box, Circle(new Vector2(0, 15), 10));
            Assert.True(edge.Collision);
            Assert.Equal(new Vector2(0, 1), edge.normal);
            Assert.Equal(5f, edge.penetration);

            // Centre (−8, 0) is inside the box, 2 from the left edge at −10. The normal points out
            // through that edge, and the penetration is radius 4 plus those 2, giving 6.
            var inside = CollisionManager.RectangleVsCircle(box, Circle(new Vector2(-8, 0), 4));
            Assert.True(inside.Collision);
            Assert.Equal(new Vector2(-1, 0), inside.normal);
            Assert.Equal(6f, inside.penetration);

            // The nearest box corner (10, 10) is about 21 from the centre (25, 25), well beyond
            // radius 5.
            Assert.False(CollisionManager.RectangleVsCircle(box, Circle(new Vector2(25, 25), 5)).Collision);
        }

        [Fact]
        public void PolygonsOverlapUnlessAnAxisSeparatesThem()
        {
            var (a, b, _, _) = TwoBodiesMeeting(Definition(1, "1"), Definition(2, "2"));
            a.Body.Location = new Vector2(0, 0);
            b.Body.Location = new Vector2(15, 0);
            // Penetration starts at float.MaxValue and is set back to it before the second call,
            // so both calls start alike.
            var manifold = new CollisionManifold(a.Body, b.Body) { penetration = float.MaxValue };

            // Squares centred at 0 and 15 overlap by 5 along x, checked to 3 decimals, with a
            // normal that has no y part.
            Assert.True(CollisionManager.InnerBodyCollision(manifold, a.Body.Polygons[0], b.Body.Polygons[0]));
            Assert.Equal(5f, manifold.penetration, 3);
            Assert.Equal(0f, manifold.normal.Y, 3);

            b.Body.Location = new Vector2(25, 0);
            manifold.penetration = float.MaxValue;
            // At 25 the squares leave a gap of 5 on x, an axis that separates them.
            Assert.False(CollisionManager.InnerBodyCollision(manifold, a.Body.Polygons[0], b.Body.Polygons[0]));
        }
    }
}
