// Stand-in for the phone and its Xamarin.Forms platform: the UI thread, a loop over a queue of work
// items, installed as the SynchronizationContext so the app's async continuations come back to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Host
{
    public sealed class UiLoop : SynchronizationContext
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private Thread thread;
        private bool stopped;
        private bool busy;
        private long lastActivity = Stopwatch.GetTimestamp();

        /// <summary>Runs on the loop after every work item (the phone enables its pages there).</summary>
        public Action AfterEach { get; set; }

        /// <summary>Gets what escaped a work item (an async void handler's exception, say).</summary>
        public Action<Exception> Unhandled { get; set; }

        public bool IsOnLoop => Thread.CurrentThread == thread;

        public void Post(Action action)
        {
            lock (queue)
            {
                if (!stopped)
                {
                    queue.Enqueue(action);
                    Monitor.PulseAll(queue);
                }
            }
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            Post(() => callback(state));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            Invoke(() =>
            {
                callback(state);
                return true;
            });
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>Runs the function on the loop and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsOnLoop)
            {
                return function();
            }

            var result = default(T);
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();

            Post(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }

                done.Set();
            });

            while (!done.Wait(100))
            {
                lock (queue)
                {
                    if (stopped)
                    {
                        throw new InvalidOperationException("The phone has stopped.");
                    }
                }
            }

            error?.Throw();
            return result;
        }

        /// <summary>Runs the loop on the calling thread until Stop.</summary>
        public void Run()
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);

            while (true)
            {
                Action next;

                lock (queue)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(queue);
                    }

                    if (stopped)
                    {
                        return;
                    }

                    next = queue.Dequeue();
                    busy = true;
                }

                try
                {
                    next();
                    AfterEach?.Invoke();
                }
                catch (Exception e)
                {
                    Unhandled?.Invoke(e);
                }

                lock (queue)
                {
                    busy = false;
                    lastActivity = Stopwatch.GetTimestamp();
                }
            }
        }

        /// <summary>Runs the loop on a new background thread.</summary>
        public void StartThread()
        {
            var loopThread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread = loopThread;
            loopThread.Start();
        }

        /// <summary>Ends the loop; work posted afterwards is dropped.</summary>
        public void Stop()
        {
            lock (queue)
            {
                stopped = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Waits until the queue is empty and nothing ran for the idle time; false if the limit came first.</summary>
        public bool WaitSettled(TimeSpan idle, TimeSpan limit)
        {
            var watch = Stopwatch.StartNew();

            while (true)
            {
                lock (queue)
                {
                    if (stopped || (queue.Count == 0 && !busy && Stopwatch.GetElapsedTime(lastActivity) >= idle))
                    {
                        return true;
                    }
                }

                if (watch.Elapsed > limit)
                {
                    return false;
                }

                Thread.Sleep(20);
            }
        }
    }
}
