using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Renmevik.Common
{
    /// <summary>
    /// Task scheduler that runs at most a given number of tasks at a time, on pool threads.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> m_tasks = new LinkedList<Task>();
        private readonly int m_maxDegreeOfParallelism;
        private int m_runningWorkers;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
            {
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            }
            m_maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel
        {
            get { return m_maxDegreeOfParallelism; }
        }

        protected override void QueueTask(Task task)
        {
            lock (m_tasks)
            {
                m_tasks.AddLast(task);
                if (m_runningWorkers < m_maxDegreeOfParallelism)
                {
                    m_runningWorkers++;
                    ThreadPool.UnsafeQueueUserWorkItem(state => RunQueuedTasks(), null);
                }
            }
        }

        private void RunQueuedTasks()
        {
            while (true)
            {
                Task task;
                lock (m_tasks)
                {
                    if (m_tasks.Count == 0)
                    {
                        m_runningWorkers--;
                        return;
                    }
                    task = m_tasks.First.Value;
                    m_tasks.RemoveFirst();
                }
                TryExecuteTask(task);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return false;
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (m_tasks)
            {
                return new List<Task>(m_tasks);
            }
        }
    }
}
