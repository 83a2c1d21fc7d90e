// Stand-in for the Unity engine (not the real engine): the main thread's task queue. Work that the
// game's code continues with ContinueWith while the host runs it (the answers of the in-process
// server) is queued here and run on the main thread at the start of the host's next step, so a run
// does the same every time, whatever the machine's load.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class MainThread : TaskScheduler
    {
        private static readonly MainThread scheduler = new MainThread();
        private readonly Queue<Task> queue = new Queue<Task>();

        /// <summary>
        /// Runs what is queued (and what that queues in turn), then the action, with this scheduler
        /// as TaskScheduler.Current; an exception of the action is thrown on.
        /// </summary>
        public static void Run(Action action)
        {
            for (Task task = scheduler.Next(); task != null; task = scheduler.Next())
                scheduler.TryExecuteTask(task);
            Task step = new Task(action);
            step.RunSynchronously(scheduler);
            step.GetAwaiter().GetResult();
        }

        /// <summary>Forgets what an earlier run left queued.</summary>
        public static void Reset()
        {
            lock (scheduler.queue)
                scheduler.queue.Clear();
        }

        private Task Next()
        {
            lock (queue)
                return queue.Count > 0 ? queue.Dequeue() : null;
        }

        protected override void QueueTask(Task task)
        {
            lock (queue)
                queue.Enqueue(task);
        }

        /// <summary>Only the host's own step runs inline; continuations wait for the next step.</summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return !taskWasPreviouslyQueued && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (queue)
                return queue.ToArray();
        }
    }
}
