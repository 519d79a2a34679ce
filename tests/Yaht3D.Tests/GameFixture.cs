using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using Android.App;
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Xunit;
using Yaht3D.SharedGame;
using Yaht3D.SharedGame.PlatformAbstractions;

namespace Yaht3D.Tests
{
    // One real Game1 (window and GraphicsDevice; under Xvfb without a display) for the whole test run. MonoGame's
    // graphics belong to the thread that made the device, so the game lives on a thread of its own and the tests
    // hand it their work through Invoke.
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new();
        private readonly Thread _thread;

        public GameFixture()
        {
            _thread = new Thread(() =>
            {
                foreach (var action in _work.GetConsumingEnumerable())
                    action();
                Game?.Dispose();
            });
            _thread.Start();
            Invoke(() =>
            {
                var activity = new Activity();
                Game = new Game1
                {
                    PlatformDependencies = new PlatformDependencies(activity, new ViewGroup(activity), activity, new TextView(activity), new AdView(activity))
                };
                Game.RunOneFrame();
            });
        }

        public Game1 Game { get; private set; }

        public void Invoke(Action action)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        /// <summary>What the action writes on standard output.</summary>
        public static string ConsoleOutputOf(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            _work.CompleteAdding();
            _thread.Join();
        }
    }

    [CollectionDefinition(nameof(GameFixture))]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
