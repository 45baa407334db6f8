// Stand-in for Tenorshare.Util's DispatcherHelper: runs an action on the UI thread through the
// SynchronizationContext captured there, with no WPF type, so view models stay testable.
using System;
using System.Threading;

namespace Tenorshare.Util.Helper
{
    public static class DispatcherHelper
    {
        private static SynchronizationContext uiContext;
        private static Thread uiThread;

        /// <summary>
        /// Called once on the UI thread.
        /// </summary>
        public static void Initialize()
        {
            uiContext = SynchronizationContext.Current;
            uiThread = Thread.CurrentThread;
        }

        /// <summary>
        /// Runs the action at once on the UI thread, or when nothing was captured; otherwise posts
        /// it to the UI thread.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (uiContext == null || Thread.CurrentThread == uiThread)
            {
                action();
            }
            else
            {
                uiContext.Post(state => action(), null);
            }
        }
    }
}
