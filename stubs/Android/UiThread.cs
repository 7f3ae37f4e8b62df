// Stand-in for Android's main looper: one dedicated UI thread that runs posted work in order. It
// is the SynchronizationContext of that thread, so `await` in app code continues on it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.App
{
    internal sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on this thread and waits; its exception is rethrown here.</summary>
        public void Run(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { action(); StandInDevice.AfterWork(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                    StandInDevice.AfterWork();
                }
                catch (Exception e)
                {
                    // On Android an exception nobody catches on the main thread ends the app; here it
                    // is recorded and printed, and the device goes on.
                    StandInDevice.Uncaught(e);
                }
            }
        }
    }
}
