// Stand-in for the framework's Belnetor.Framework.Utilities.Async namespace; not the real code.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Belnetor.Framework.Common.Logging;

namespace Belnetor.Framework.Utilities.Async
{
    public static class TaskUtilities
    {
        /// <summary>
        /// The framework checks here that the caller is on the UI thread; the stand-in lets every
        /// caller through.
        /// </summary>
        public static void VerifyAccess()
        {
        }
    }

    public static class TaskExtensions
    {
        /// <summary>
        /// A task that completes when the given one ends, whatever its outcome; a failure is logged.
        /// </summary>
        public static Task IgnoreExceptions(this Task task, ILogger logger = null)
        {
            return task.ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    logger?.LogError(t.Exception, "Ignored exception.");
                }
            }, TaskScheduler.Default);
        }

        /// <summary>
        /// Awaiting a scheduler continues the method on that scheduler.
        /// </summary>
        public static TaskSchedulerAwaiter GetAwaiter(this TaskScheduler scheduler)
        {
            return new TaskSchedulerAwaiter(scheduler);
        }
    }

    public readonly struct TaskSchedulerAwaiter : INotifyCompletion
    {
        private readonly TaskScheduler m_scheduler;

        public TaskSchedulerAwaiter(TaskScheduler scheduler)
        {
            m_scheduler = scheduler;
        }

        public bool IsCompleted => false;

        public void OnCompleted(Action continuation)
        {
            Task.Factory.StartNew(continuation, default, TaskCreationOptions.None, m_scheduler);
        }

        public void GetResult()
        {
        }
    }

    /// <summary>
    /// Runs the application's periodic background work; the stand-in has none.
    /// </summary>
    public sealed class BackgroundTaskService
    {
        public void Run()
        {
        }
    }
}
