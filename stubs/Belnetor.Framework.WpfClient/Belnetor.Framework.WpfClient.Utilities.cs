// Stand-in for the framework's Belnetor.Framework.WpfClient.Utilities namespace; not the real code.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Belnetor.Framework.WpfClient.Utilities
{
    public static class WaitWithDispatcher
    {
        /// <summary>
        /// Waits for the task while the dispatcher goes on handling its queue.
        /// </summary>
        public static void Wait(Task task)
        {
            var frame = new DispatcherFrame();
            task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.PushFrame(frame);
            task.GetAwaiter().GetResult();
        }
    }

    public static class FocusHelper
    {
        /// <summary>
        /// Moves the focus away and back, so that the focused control writes its pending value; the
        /// stand-in leaves the focus as it is.
        /// </summary>
        public static void TriggerFocusChange(Window window)
        {
        }
    }
}
