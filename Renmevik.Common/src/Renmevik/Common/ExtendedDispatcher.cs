using System;
using System.Collections.Generic;
using System.Threading;

namespace Renmevik.Common
{
    /// <summary>
    /// The program's UI thread: a thread that runs, in order, the delegates posted to it.
    /// Dispatcher is the one the program uses; it starts on first use.
    /// </summary>
    public class ExtendedDispatcher
    {
        private static readonly object s_lock = new object();
        private static ExtendedDispatcher s_dispatcher;

        private readonly Queue<KeyValuePair<Delegate, object[]>> m_queue = new Queue<KeyValuePair<Delegate, object[]>>();
        private readonly Thread m_thread;

        public static ExtendedDispatcher Dispatcher
        {
            get
            {
                lock (s_lock)
                {
                    if (s_dispatcher == null)
                    {
                        s_dispatcher = new ExtendedDispatcher();
                    }
                    return s_dispatcher;
                }
            }
        }

        private ExtendedDispatcher()
        {
            m_thread = new Thread(Run) { IsBackground = true, Name = "ExtendedDispatcher" };
            m_thread.Start();
        }

        /// <summary>
        /// True on the dispatcher's thread.
        /// </summary>
        public bool CheckAccess()
        {
            return Thread.CurrentThread == m_thread;
        }

        /// <summary>
        /// Queues the call; it runs on the dispatcher's thread after those queued before it.
        /// </summary>
        public void BeginInvoke(Delegate method, params object[] args)
        {
            lock (m_queue)
            {
                m_queue.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
                Monitor.Pulse(m_queue);
            }
        }

        /// <summary>
        /// Queues the call after a delay.
        /// </summary>
        public void TimedInvoke(int milliseconds, Action action)
        {
            Timer timer = null;
            timer = new Timer(state =>
            {
                timer.Dispose();
                BeginInvoke(action);
            });
            timer.Change(milliseconds, Timeout.Infinite);
        }

        private void Run()
        {
            while (true)
            {
                KeyValuePair<Delegate, object[]> call;
                lock (m_queue)
                {
                    while (m_queue.Count == 0)
                    {
                        Monitor.Wait(m_queue);
                    }
                    call = m_queue.Dequeue();
                }
                try
                {
                    call.Key.DynamicInvoke(call.Value);
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine("ExtendedDispatcher: " + exception);
                }
            }
        }
    }
}
