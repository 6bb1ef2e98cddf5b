using System;
using System.ComponentModel;

namespace evdaro.Assorted
{
    public static class Events
    {
        /// <summary>
        /// Raises the event on the thread of sync when one is given and the caller is on another
        /// thread. Without sync, or on its own thread, the handler is called directly.
        /// </summary>
        public static void OnEvent<T>(EventHandler<T> handler, object sender, T e, ISynchronizeInvoke sync)
        {
            OnEvent(handler, sync, sender, e);
        }

        /// <summary>
        /// The same for a handler of any delegate type, called with args.
        /// </summary>
        public static void OnEvent(Delegate handler, ISynchronizeInvoke sync, params object[] args)
        {
            if (handler == null)
                return;

            if (sync != null && sync.InvokeRequired)
                sync.BeginInvoke(handler, args);
            else
                handler.DynamicInvoke(args);
        }
    }
}
