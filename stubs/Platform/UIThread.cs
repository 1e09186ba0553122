// Stands in for the phone's UI thread: one thread that runs posted work in order and is that work's
// SynchronizationContext, so awaits and timer ticks come back to it as they do on the phone.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Platform
{
    public sealed class UIThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public UIThread()
        {
            new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action work in _work.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true, Name = "UI" }.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => _work.Add(() => d(state));

        public Task<T> Invoke<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task;
        }

        public Task Invoke(Action action) => Invoke(() => { action(); return true; });
    }
}
