// Stands in for the two platforms' DispatcherTimer (Windows.UI.Xaml and System.Windows.Threading): Tick is
// raised every Interval, posted to the SynchronizationContext that Start found, if any, and a started timer
// stays alive until Stop, as the phone's dispatcher keeps it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Platform
{
    public abstract class TimerCore
    {
        static readonly HashSet<TimerCore> Started = new HashSet<TimerCore>();
        Timer _timer;

        public TimeSpan Interval { get; set; }

        public void Start()
        {
            Stop();
            SynchronizationContext context = SynchronizationContext.Current;
            lock (Started)
                Started.Add(this);
            _timer = new Timer(_ =>
            {
                if (context == null)
                    Fire();
                else
                    context.Post(__ => Fire(), null);
            }, null, Interval, Interval);
        }

        public void Stop()
        {
            lock (Started)
                Started.Remove(this);
            _timer?.Dispose();
            _timer = null;
        }

        void Fire()
        {
            if (_timer != null)
                OnTick();
        }

        protected abstract void OnTick();
    }
}

namespace Windows.UI.Xaml
{
    public class DispatcherTimer : Platform.TimerCore
    {
        public event EventHandler<object> Tick;

        protected override void OnTick() => Tick?.Invoke(this, null);
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer : Platform.TimerCore
    {
        public event EventHandler Tick;

        protected override void OnTick() => Tick?.Invoke(this, EventArgs.Empty);
    }
}
