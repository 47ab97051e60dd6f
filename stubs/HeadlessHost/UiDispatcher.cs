// Stands in for the Android device's main (UI) thread and its looper: one dedicated thread with a
// SynchronizationContext, behind MAUI's IDispatcherProvider and MainThread.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace HeadlessHost;

public sealed class UiDispatcher : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;

    public UiDispatcher()
    {
        _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        _thread.Start();
    }

    public bool IsMainThread => Thread.CurrentThread == _thread;

    void Loop()
    {
        SetSynchronizationContext(this);
        // Unlike the device, work that throws doesn't stop this loop: the exception is recorded
        // and the next queued item still runs.
        foreach (var work in _queue.GetConsumingEnumerable())
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                // On the device an unhandled exception on the UI thread ends the app.
                HeadlessDevice.Record(HeadlessDevice.Crashes, ex, "CRASH on the UI thread: " + ex);
            }
        }
    }

    public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsMainThread)
        {
            d(state);
            return;
        }
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        _queue.Add(() =>
        {
            try { d(state); done.SetResult(); }
            catch (Exception ex) { done.SetException(ex); }
        });
        done.Task.GetAwaiter().GetResult();
    }

    public override SynchronizationContext CreateCopy() => this;

    public IDispatcher GetForCurrentThread() => this;

    public bool IsDispatchRequired => !IsMainThread;

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    sealed class UiTimer : IDispatcherTimer
    {
        readonly UiDispatcher _dispatcher;
        Timer _timer;

        public UiTimer(UiDispatcher dispatcher) => _dispatcher = dispatcher;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => _dispatcher.Dispatch(OnTick), null, Interval,
                IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        void OnTick()
        {
            if (!IsRunning)
                return;
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
