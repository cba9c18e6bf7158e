/*
 * Records a timed sequence of labelled values for one method call and renders them as a single
 * pipe-delimited line. The constructor starts a stopwatch, each Add stores an entry under the next
 * sequence number together with the milliseconds elapsed so far, and ToString walks those numbers
 * in order to build the trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Torletra
{
    public class MethodDebugInfo
    {
        private readonly string _methodName;
        private readonly DateTime _startTime = DateTime.UtcNow;
        private readonly Dictionary<uint, DebugItem> _debugItems = new Dictionary<uint, DebugItem>();
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public MethodDebugInfo(string methodName)
        {
            _methodName = methodName;
            _stopwatch.Start();
        }

        private uint _callOrder = 0;

        /// <summary>
        /// The counter is incremented before the insert, so keys start at 1: the first entry is 1,
        /// the second 2, and so on.
        /// </summary>
        public void Add(string description, object data)
        {
            _callOrder++;
            _debugItems.Add(_callOrder,
                            new DebugItem
                            {
                                Data = data,
                                Description = description,
                                ElapsedMs = _stopwatch.ElapsedMilliseconds
                            });
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                sb.AppendFormat("Method:{0}|Start:{1}", _methodName, _startTime.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                // Iterating 1.._callOrder instead of the dictionary keeps output in insertion
                // order, e.g. three Adds produce "|1:...ms|2:...ms|3:...ms".
                for (uint i = 1; i <= _callOrder; i++)
                {
                    if (_debugItems.TryGetValue(i, out DebugItem item))
                    {
                        sb.AppendFormat("|{0}:{1}:{2}:{3}ms", i, item.Description, item.Data == null ? "null" : item.Data.ToString(), item.ElapsedMs);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and whatever was appended before it is still returned.
                ApplicationContext.Logger.Info("MethodDebugInfo.ToString", ex);
            }

            return sb.ToString();
        }
    }

    class DebugItem
    {
        internal string Description = string.Empty;
        internal object Data = null;
        internal int Order = -1;
        internal long ElapsedMs;
    }
}
