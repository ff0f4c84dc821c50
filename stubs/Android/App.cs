// Stand-in for Android's Android.App, Android.Content, Android.OS and Android.Util: the members that
// the app calls. No device runs here; the main (UI) thread is a thread of this process.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.App
{
    public class Application : Content.Context
    {
        /// <summary>The app's context: the first activity that was created.</summary>
        public static Content.Context Context { get; private set; }

        /// <summary>The main thread's context: its thread runs what is posted to it, one at a time.</summary>
        public static SynchronizationContext SynchronizationContext => MainThread.Current;

        internal static void Created(Activity activity) => Context ??= activity;
    }

    public class Activity : Content.Context
    {
        public Activity() => Application.Created(this);

        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        /// <summary>What the device does to start the activity.</summary>
        public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    sealed class MainThread : SynchronizationContext
    {
        public static readonly MainThread Current = new MainThread();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public readonly Thread Thread;

        MainThread()
        {
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() =>
        {
            try { d(state); }
            catch (Exception e) { Util.Log.Error("AndroidRuntime", e.ToString()); }
        });

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            queue.Add(() =>
            {
                try { d(state); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>The app's package is its assembly.</summary>
        public string PackageName => GetType().Assembly.GetName().Name;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}
