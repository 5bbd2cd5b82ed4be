// Stand-in for the Silverlight page's thread. Silverlight raises a proxy's completion later, on the
// page's thread; the stand-ins post every completion to the SynchronizationContext that was
// current at the call, and this one runs what was posted when its owner asks.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class PageThread : SynchronizationContext
    {
        private readonly Queue<KeyValuePair<SendOrPostCallback, object>> _posted = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_posted)
            {
                _posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }
        }

        /// <summary>
        /// Runs what was posted, and what that posts in turn, until nothing is left.
        /// </summary>
        public void RunUntilIdle()
        {
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> next;
                lock (_posted)
                {
                    if (_posted.Count == 0)
                        return;
                    next = _posted.Dequeue();
                }
                next.Key(next.Value);
            }
        }
    }
}
