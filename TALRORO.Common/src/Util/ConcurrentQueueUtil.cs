/*
 * Empties a concurrent queue of disposable items, disposing each one it takes out.
 */
using System;
using System.Collections.Concurrent;

namespace TALRORO.Common.Util
{
    public class ConcurrentQueueUtil
    {
        public static void ClearQueue<T>(ConcurrentQueue<T> buffer) where T : IDisposable
        {
            try
            {
                if (buffer != null)
                {
                    // Any exception, including one from Dispose, silently ends the drain and
                    // leaves the remaining items queued.
                    while (buffer.Count > 0)
                    {
                        T b;
                        // If another consumer takes the item first, TryDequeue fails and b stays
                        // default (null for reference types), so it is skipped.
                        buffer.TryDequeue(out b);
                        if (b != null)
                        {
                            b.Dispose();
                        }
                    }
                }
            }
            catch
            { }
        }
    }
}
