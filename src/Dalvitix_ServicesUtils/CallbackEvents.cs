using System;
using System.Collections.Generic;

namespace Dalvitix_ServicesUtils
{
    /// <summary>
    /// Collects callbacks that native code reports from any thread, and runs them later on the thread
    /// that calls TryInvokeEvents (the game's Update), in the order they were added.
    /// </summary>
    public class CallbackEvents
    {
        private readonly object queueLock = new object();
        private readonly Queue<Action> events = new Queue<Action>();

        public void AddEvent(Action callback)
        {
            if (callback == null)
            {
                return;
            }

            lock (queueLock)
            {
                events.Enqueue(callback);
            }
        }

        public void TryInvokeEvents()
        {
            Action[] pending;
            lock (queueLock)
            {
                if (events.Count == 0)
                {
                    return;
                }
                pending = events.ToArray();
                events.Clear();
            }

            for (int i = 0; i < pending.Length; i++)
            {
                pending[i]();
            }
        }
    }
}
