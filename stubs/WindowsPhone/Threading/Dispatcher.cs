// Stand-in for Silverlight's System.Windows.Threading.Dispatcher, DispatcherOperation and DispatcherTimer
// (Windows Phone 8): one UI queue per app, pumped by the host on the thread it runs on (the UI thread).
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static Dispatcher ui;
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private long lastWork;

        // host glue: the UI dispatcher of the running app (the host puts a fresh one for each app)
        public static Dispatcher UI
        {
            get { return ui ?? (ui = new Dispatcher()); }
            set { ui = value; }
        }

        // host glue: an exception that neither the code nor Application.UnhandledException handled (the app dies),
        // with its text as first thrown (the app's handler rethrows it, which resets its stack trace)
        public event Action<Exception, string> Crashed;

        public DispatcherOperation BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                lastWork = clock.ElapsedMilliseconds;
            }
            signal.Set();
            return new DispatcherOperation();
        }

        // host glue: runs one queued callback or due timer tick; false when there is none
        public bool RunOne()
        {
            Action a = null;
            lock (queue)
            {
                if (queue.Count > 0)
                {
                    a = queue.Dequeue();
                    lastWork = clock.ElapsedMilliseconds;
                }
            }
            if (a == null)
            {
                DispatcherTimer due = null;
                lock (timers)
                    foreach (DispatcherTimer t in timers)
                        if (t.Due <= clock.ElapsedMilliseconds)
                        {
                            due = t;
                            break;
                        }
                if (due == null)
                    return false;
                due.Due = clock.ElapsedMilliseconds + Math.Max(1, (long)due.Interval.TotalMilliseconds);
                a = due.RaiseTick;
            }
            Invoke(a);
            return true;
        }

        // host glue: runs everything queued until the queue is empty
        public void RunUntilIdle()
        {
            while (RunOne())
            {
            }
        }

        // host glue: pumps until the condition holds or the timeout passes
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            long end = clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            while (!condition())
            {
                if (RunOne())
                    continue;
                if (clock.ElapsedMilliseconds >= end)
                    return false;
                signal.WaitOne(5);
            }
            return true;
        }

        // host glue: pumps until no callback has been queued or run for `quiet` (or `busy` says work is pending), at most `max`
        public void Settle(TimeSpan quiet, TimeSpan max, Func<bool> busy)
        {
            long end = clock.ElapsedMilliseconds + (long)max.TotalMilliseconds;
            lock (queue)
                lastWork = clock.ElapsedMilliseconds;
            while (clock.ElapsedMilliseconds < end)
            {
                if (RunOne())
                    continue;
                if (busy != null && busy())
                    lock (queue)
                        lastWork = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - lastWork >= quiet.TotalMilliseconds)
                    return;
                signal.WaitOne(5);
            }
        }

        internal void Invoke(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                string text = ex.ToString();
                bool handled = false;
                try
                {
                    handled = Application.Current != null && Application.Current.RaiseUnhandledException(ex);
                }
                catch (Exception rethrown)
                {
                    if (rethrown != ex)
                        text = rethrown.ToString();
                    ex = rethrown;
                }
                if (!handled)
                {
                    if (Crashed == null)
                        throw;
                    Crashed(ex, text);
                }
            }
        }

        internal long Now
        {
            get { return clock.ElapsedMilliseconds; }
        }

        internal void AddTimer(DispatcherTimer t)
        {
            lock (timers)
                if (!timers.Contains(t))
                    timers.Add(t);
            signal.Set();
        }

        internal void RemoveTimer(DispatcherTimer t)
        {
            lock (timers)
                timers.Remove(t);
        }
    }

    public class DispatcherOperation
    {
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.UI;
        internal long Due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = dispatcher.Now + (long)Interval.TotalMilliseconds;
            dispatcher.AddTimer(this);
        }

        public void Stop()
        {
            dispatcher.RemoveTimer(this);
        }

        internal void RaiseTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
