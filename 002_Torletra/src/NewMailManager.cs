/*
 * Watches for newly delivered mail and marks messages that contain secure message containers with
 * a lock icon. The NewMailEx handler splits the comma-separated entry IDs into a concurrent queue
 * and sets an auto-reset event. A long-running task created by Start waits on that event or the
 * add-in's exit handle, drains the queue, loads each message through a Redemption session, runs
 * ParseHtml over its HTML body, and writes the icon property when at least one container is found.
 * The queue is shared between the event thread and the worker, and queued IDs are processed only
 * after Start has been called.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using GoogleCustom.Apis.Logging;
using Redemption;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;

namespace Torletra
{
    public class NewMailManager
    {
        private readonly ILogger _log = ApplicationContext.Logger.ForType<NewMailManager>();
        /// <summary>
        /// Hand-off between the event handler, which enqueues, and the scanning task, which
        /// dequeues; it is passed to the task as its state object.
        /// </summary>
        private readonly ConcurrentQueue<string> NewEmailEvent_entryIDCollection = new ConcurrentQueue<string>();
        /// <summary>
        /// Auto-reset, so several Sets before the worker waits collapse into one wake-up; that is
        /// enough because the worker drains the whole queue on each wake-up.
        /// </summary>
        private readonly AutoResetEvent _signalNewMailArrived = new AutoResetEvent(false);
        private Task scanningTask;

        public void adxOutlookEvents_NewMailEx(object sender, string entryIDCollection)
        {
            try
            {
                // IDs arrive comma-separated; "A,,B" splits into three parts and the empty one is
                // skipped below.
                var entries = entryIDCollection.Split(',');
                foreach (var entry in entries)
                {
                    if (!string.IsNullOrEmpty(entry))
                    {
                        NewEmailEvent_entryIDCollection.Enqueue(entry);
                    }
                }

                // The count may include IDs queued earlier and not yet processed, so the worker is
                // woken whenever anything is waiting.
                if (NewEmailEvent_entryIDCollection.Count > 0)
                {
                    _signalNewMailArrived.Set();
                }
            }
            catch (Exception ex)
            {
                _log.Error("NewMailManager.adxOutlookEventsNewMailEx", ex);
            }
        }

        public void Start(CancellationToken cancellationToken)
        {
            try
            {
                // Once the task exists, further Start calls do nothing.
                if (scanningTask == null)
                {
                    scanningTask = Task.Factory.StartNew(
                        concurrentQueueEntryIds =>
                        {
                            var concurrentQueue = concurrentQueueEntryIds as ConcurrentQueue<string>;
                            var errorCount = 0;
                            // The session is captured once for the task's lifetime and passed to
                            // COMHelper.ReleaseComObject in the finally block when the loop ends.
                            var rdoSession = AddinModule.RdoSession;
                            try
                            {
                                // Cancellation is checked only between waits; a token cancelled
                                // while blocked in WaitAny is seen only after one of the two
                                // handles is signalled.
                                while (!cancellationToken.IsCancellationRequested)
                                {
                                    // Using WaitAny so either one can unblock the
                                    // wait when new item put on the queue or if we're exiting
                                    WaitHandle.WaitAny(new WaitHandle[]
                                                       {
                                                           _signalNewMailArrived,
                                                           AddinModule.ExitWaitHandle
                                                       });

                                    // If exit event was signalled then exit now
                                    if (AddinModule.ExitWaitHandle.WaitOne(0))
                                    {
                                        break;
                                    }

                                    if (concurrentQueue == null)
                                    {
                                        continue;
                                    }

                                    try
                                    {
                                        string entryId;
                                        // Drains every queued ID on each wake-up, including IDs
                                        // enqueued while this loop is running.
                                        while (concurrentQueue.TryDequeue(out entryId))
                                        {
                                            Redemption.RDOMail mail = rdoSession.GetMessageFromID(entryId);
                                            // IDs for which no message is returned are skipped
                                            // without the pause.
                                            if (mail != null)
                                            {
                                                var parseHtml = new ParseHtml
                                                                {
                                                                    Msg = { Html = mail.HTMLBody }
                                                                };
                                                parseHtml.Execute();
                                                // Only messages whose HTML yields at least one
                                                // secure message container get the icon change.
                                                if (parseHtml.Msg.SecureMessageContainers.Count > 0)
                                                {
                                                    SetMailItemIconToLock(mail);
                                                }

                                                COMHelper.ReleaseComObject(mail);
                                                // Exit is checked again after each message so
                                                // shutdown does not wait for the rest of the queue;
                                                // the remaining IDs stay queued.
                                                if (AddinModule.ExitWaitHandle.WaitOne(0))
                                                {
                                                    break;
                                                }

                                                // Pauses three seconds after each processed message,
                                                // so a batch of 10 new messages takes about 30
                                                // seconds.
                                                Thread.Sleep(3000);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // errorCount is never reset, so it counts failures over
                                        // the whole task lifetime and the 51st failure ends the
                                        // worker. A failure also stops the current drain, so the
                                        // rest of the queue waits for the next signal.
                                        errorCount++;
                                        _log.Error("NewMailManager.ScanningTask", ex);
                                        if (errorCount > 50)
                                        {
                                            _log.Error("NewMailManager.ScanningTask", "Exiting thread setting lock icon, errors exceeded {0}", errorCount);
                                            break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (rdoSession != null)
                                {
                                    COMHelper.ReleaseComObject(rdoSession);
                                    rdoSession = null;
                                }
                            }
                        },
                        NewEmailEvent_entryIDCollection,
                        cancellationToken,
                        TaskCreationOptions.LongRunning,
                        TaskScheduler.Default);
                }
            }
            catch (Exception ex)
            {
                _log.Error("NewMailManager.Start", ex);
            }
        }

        /// <summary>
        /// Reads the icon property and returns without saving when it is already 272; otherwise it
        /// writes 272 and saves the message. Any error, including a stored value that cannot be
        /// cast to int, is logged and swallowed.
        /// </summary>
        private void SetMailItemIconToLock(RDOMail mailItem)
        {
            try
            {
                // Get icon type
                var iconType = mailItem["http://schemas.microsoft.com/mapi/proptag/0x10800003"];

                // Check if secure icon is set, and if so do nothing
                if (iconType != null && (int)iconType == 272)
                {
                    return;
                }

                // Set secure icon
                mailItem["http://schemas.microsoft.com/mapi/proptag/0x10800003"] = 272;
                mailItem.Save();
            }
            catch (Exception ex)
            {
                _log.Error("NewMailManager.SetMailItemIconToLock", ex);
            }
        }
    }
}
