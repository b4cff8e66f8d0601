using System;
using System.IO;

namespace UnrealEstate.Tests
{
    /// <summary>
    /// A HOME of a test's own, so that the game reads and writes its configuration there.
    /// </summary>
    public sealed class TestHome : IDisposable
    {
        /// <summary>
        /// Taken at construction and put back on Dispose.
        /// </summary>
        private readonly string previousHome = Environment.GetEnvironmentVariable("HOME");

        /// <summary>
        /// A new Guid for each test keeps homes apart.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ue-test-" + Guid.NewGuid());

        public string ConfigFile => System.IO.Path.Combine(Path, ".config", "UnrealEstate", "Configurations.txt");

        public TestHome()
        {
            Directory.CreateDirectory(Path);
            // HOME is process-wide, which is why tests must not run in parallel.
            Environment.SetEnvironmentVariable("HOME", Path);
        }

        public void WriteConfig(params string[] lines)
        {
            // File.WriteAllLines does not create folders, so .config/UnrealEstate is made first.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ConfigFile));
            File.WriteAllLines(ConfigFile, lines);
        }

        // Starts the program as Main does, and runs its first frames.
        public DesktopGame StartGame(int frames = 3)
        {
            var game = new DesktopGame();
            for (int i = 0; i < frames; i++)
                game.RunOneFrame();
            return game;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", previousHome);
            // Recursive, since the game may have written files below it.
            Directory.Delete(Path, true);
        }
    }
}

namespace UnrealEstate.Tests
{
    /// <summary>
    /// MonoGame wants all its work on the thread that first used it: every test that runs a game runs on this one.
    /// </summary>
    public static class GameThread
    {
        /// <summary>
        /// Work for the one game thread, taken in the order added.
        /// </summary>
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static GameThread()
        {
            // A background thread does not keep the test process alive once the tests end.
            new System.Threading.Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true }.Start();
        }

        public static void Run(Action test)
        {
            // The exception is captured on the game thread and rethrown on the caller's, keeping
            // its original stack trace.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo error = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { error = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                // The caller blocks until its test is done, so tests never overlap on the game
                // thread.
                done.Wait();
            }
            error?.Throw();
        }
    }
}
