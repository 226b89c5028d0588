// Stand-in for WinUI's UI thread (DispatcherQueue and its SynchronizationContext) and the MAUI dispatcher
// that MAUI's WinUI platform puts over it.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Microsoft.UI.Xaml
{
    /// <summary>
    /// The UI thread's work queue, run by <see cref="Run"/> on the thread that called Application.Start.
    /// It counts async void operations, so Exit waits for handlers still running (up to a limit).
    /// </summary>
    internal sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
    {
        private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();
        private readonly Thread _thread = Thread.CurrentThread;
        private int _operations;
        private volatile bool _exitRequested;

        /// <summary>Whether the calling thread is the UI thread.</summary>
        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Queues the callback on the UI thread; ignored once the queue is closed.</summary>
        public override void Post(SendOrPostCallback d, object? state)
        {
            if (!_queue.IsAddingCompleted)
            {
                _queue.Add((d, state));
            }
        }

        /// <summary>Runs the callback on the UI thread and waits for it, rethrowing its exception.</summary>
        public override void Send(SendOrPostCallback d, object? state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Exception? error = null;
            Post(_ =>
            {
                try
                {
                    d(state);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }
            }, null);
            done.Wait();
            if (error is not null)
            {
                throw error;
            }
        }

        /// <summary>Counts a started async void operation.</summary>
        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        /// <summary>Counts a finished async void operation.</summary>
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>Returns this context; there is only one UI thread.</summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Asks <see cref="Run"/> to stop once pending work is done.</summary>
        public void RequestExit() => _exitRequested = true;

        /// <summary>
        /// Runs queued work until exit is requested and no work is left, or the limit after exit passes.
        /// </summary>
        public void Run(TimeSpan drainLimit)
        {
            DateTime? deadline = null;
            while (true)
            {
                if (_exitRequested)
                {
                    deadline ??= DateTime.UtcNow + drainLimit;
                    if ((Volatile.Read(ref _operations) <= 0 && _queue.Count == 0) || DateTime.UtcNow > deadline)
                    {
                        break;
                    }
                }
                if (_queue.TryTake(out var item, TimeSpan.FromMilliseconds(100)))
                {
                    item.Callback(item.State);
                }
            }
            _queue.CompleteAdding();
        }

        // IDispatcher: MAUI's dispatcher over this thread.
        /// <summary>Whether the caller is off the UI thread.</summary>
        public bool IsDispatchRequired => !IsCurrent;

        /// <summary>Queues the action on the UI thread; false once the queue is closed.</summary>
        public bool Dispatch(Action action)
        {
            if (_queue.IsAddingCompleted)
            {
                return false;
            }
            Post(_ => action(), null);
            return true;
        }

        /// <summary>Queues the action on the UI thread after the delay; false if the queue is already closed.</summary>
        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
            return !_queue.IsAddingCompleted;
        }

        /// <summary>Creates a timer whose Tick runs on the UI thread.</summary>
        public IDispatcherTimer CreateTimer() => new UiDispatcherTimer(this);

        // IDispatcherProvider: only the UI thread has a dispatcher.
        /// <summary>Returns this dispatcher on the UI thread, otherwise null.</summary>
        public IDispatcher? GetForCurrentThread() => IsCurrent ? this : null;

        /// <summary>
        /// A timer whose Tick runs on the UI thread.
        /// </summary>
        private sealed class UiDispatcherTimer : IDispatcherTimer
        {
            private readonly UiThread _ui;
            private Timer? _timer;

            /// <summary>Creates a timer that dispatches to the given UI thread.</summary>
            public UiDispatcherTimer(UiThread ui) => _ui = ui;

            /// <summary>Time before the first tick and between ticks.</summary>
            public TimeSpan Interval { get; set; }

            /// <summary>Whether the timer keeps ticking after the first tick.</summary>
            public bool IsRepeating { get; set; } = true;

            /// <summary>Whether the timer is started.</summary>
            public bool IsRunning => _timer is not null;

            /// <summary>Raised on the UI thread at each tick.</summary>
            public event EventHandler? Tick;

            /// <summary>Starts the timer, restarting it if already running.</summary>
            public void Start()
            {
                Stop();
                _timer = new Timer(_ => _ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            /// <summary>Stops the timer.</summary>
            public void Stop()
            {
                _timer?.Dispose();
                _timer = null;
            }

            private void OnTick()
            {
                if (!IsRunning)
                {
                    return;
                }
                if (!IsRepeating)
                {
                    Stop();
                }
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
