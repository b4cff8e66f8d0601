// A short use of the JaldeBex framework as a library: physics from a definition file, an animation, and Crypto.
using System;
using System.IO;
using System.Threading;
using JaldeBex.Content;
using JaldeBex.Encryption;
using JaldeBex.IxmeTo;
using JaldeBex.PhysicsEngine;
using JaldeBex.PhysicsEngine.Utils;
using JallaNo.JaldeBex;
using LantaNo.PhysicsEngine;
using LantaNo.PhysicsEngine.Bodies;
using LantaNo.PhysicsEngine.Files;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

/// <summary>
/// Body is read right after buildOutPhysicsObject, so that call is what gives each ball its body;
/// Name only labels the collision messages.
/// </summary>
class Ball : IPhysics
{
    public string Name;
    public PhysicsBody Body { get; set; }
    public float Scale { get; set; } = 1f;
}

static class Program
{
    static void Main()
    {
        // Physics: two balls from one definition, rolling at each other
        var cache = new AdvancedContentCache(new ContentManager(new GameServiceContainer()), null, new PhysicsFileReader());
        // The key must match the one PhysicsBodydef looks up below, so the definition is cached
        // before either ball is built from it.
        cache.CachePhysics("Ball", Path.Combine(AppContext.BaseDirectory, "ball.xml"));
        var left = new Ball { Name = "left" };
        var right = new Ball { Name = "right" };
        PhysicsHelper.buildOutPhysicsObject(left, new Vector2(0, 0), cache.PhysicsBodydef("Ball"));
        PhysicsHelper.buildOutPhysicsObject(right, new Vector2(100, 0), cache.PhysicsBodydef("Ball"));
        left.Body.Velocity = new Vector2(20, 0);
        right.Body.Velocity = new Vector2(-20, 0);

        var physics = new PhysicsManager();
        physics.AddBody(left.Body);
        physics.AddBody(right.Body);
        bool collided = false;
        // Both arguments are cast to Ball, so each body added to this manager must belong to a
        // Ball or the handler throws.
        physics.ProcessCollisionCallback += (a, b) =>
        {
            collided = true;
            Console.WriteLine($"collision: {((Ball)a).Name} and {((Ball)b).Name}");
        };
        // && binds tighter than ||, so the loop always runs six steps, then goes on only while no
        // collision has been reported, up to twenty: a first collision at step 3 ends it after 6,
        // one at step 9 ends it after 9.
        for (int step = 1; step <= 6 || !collided && step <= 20; step++)
        {
            physics.Update(0.5f);
            Console.WriteLine($"step {step}: left at {left.Body.Location.X:0.0} moving {left.Body.Velocity.X:0.0}, right at {right.Body.Location.X:0.0} moving {right.Body.Velocity.X:0.0}");
        }

        // Animation: three frames of a sprite sheet, one every 10 ms
        var animation = new Animation(AnimationTypes.SpriteFrame) { Speed = 10 };
        foreach (var frame in new[] { "Walk1", "Walk2", "Walk3" })
            animation.AddFrame("Hero", frame);
        // Four calls over three frames, each 20 ms after the last, twice the Speed, so the last
        // call can show whether the animation has run through once.
        for (int i = 0; i < 4; i++)
        {
            Thread.Sleep(20);
            var frame = (SpriteFrameIndex)animation.NextFrame();
            Console.WriteLine($"animation frame: {frame.SheetName}/{frame.FrameName}{(animation.Finished ? " (finished once)" : "")}");
        }

        // Crypto: a string round-tripped through AES with a password and salt
        var salt = Crypto.CreateSalt(16);
        // DecryptAes must get the same password and salt as here; the ciphertext is raw bytes, so
        // it is printed as Base64.
        var encrypted = Crypto.EncryptAes("Unreal Estate", "password", salt);
        Console.WriteLine($"encrypted: {Convert.ToBase64String(encrypted)}");
        Console.WriteLine($"decrypted: {Crypto.DecryptAes(encrypted, "password", salt)}");
    }
}
