using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Torletra.Analytics.Model;

namespace Torletra.Forms.Wpf.Activation.Wizard.COM
{
    /// <summary>
    /// COM entry point. The wizard window lives on a dedicated STA thread owned by WpfApartment,
    /// and its Loaded and Closed events are raised back on the thread that created this object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IActivationWizardComObject))]
    [ComSourceInterfaces(typeof(IActivationWizardComObjectEvents))]
    public class ActivationWizardComClass : IActivationWizardComObject, IDisposable
    {
        #region Apartment Thread

        private WpfApartment _wpfApartment = null;
        private WizardWindow _wizardWindow = null;
        private readonly EventHelper _eventHelper;
        private IntPtr parentHwnd;

        public event Action Loaded;
        public event Action Closed;

        public ActivationWizardComClass(IntPtr parentHwnd)
        {
            this.parentHwnd = parentHwnd;
            _eventHelper = new EventHelper(this);
        }

        public void ShowDialog(int category, int activationEventType, string emailsToActivateStr, bool bResumePreviousAuthorizations = false, bool isEmbeddedMode = false)
        {
            // The apartment and window are created on the first call and reused afterwards. Run
            // does not wait, so this returns before the window is shown and the result is dropped;
            // a run that fails raises Closed, as no window will.
            getOrCreateWpfApartmentWithWizardWindow()?.Run(() =>
            {
                List<string> emailsToActivate = null;
                if (!string.IsNullOrEmpty(emailsToActivateStr))
                {
                    // Accounts are separated by ';', e.g. "a@x;b@y" gives two entries and "a;b;"
                    // gives three, the last empty. Null or empty input passes null.
                    emailsToActivate = emailsToActivateStr.Split(';').ToList();
                }
                return _wizardWindow?.ShowDialog((ActivateWizardStartAt)category, (ActivationEventType)activationEventType, bResumePreviousAuthorizations, emailsToActivate, isEmbeddedMode);
            }).ContinueWith(run =>
            {
                ApplicationContext.Logger.Error("ActivationWizardComClass.ShowDialog", run.Exception);
                _eventHelper.FireClosed();
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private WpfApartment getOrCreateWpfApartmentWithWizardWindow()
        {
            if (_wpfApartment == null)
            {
                try
                {
                    // Read on the calling thread, before switching, so it can be compared with the
                    // WPF thread's id.
                    uint callerThreadId = NativeMethods.GetCurrentThreadId();

                    _wpfApartment = new WpfApartment();

                    _wizardWindow = _wpfApartment.Invoke(() =>
                    {
                        uint wpfThreadId = NativeMethods.GetCurrentThreadId(); // Now on wpf thread.

                        // Joins the two threads' input processing so focus and activation work
                        // across them. Skipped when both ids match, since a thread cannot attach
                        // to itself.
                        if (callerThreadId != wpfThreadId)
                        {
                            NativeMethods.AttachThreadInput(callerThreadId, NativeMethods.GetCurrentThreadId(), true);
                        }

                        return new WizardWindow(_eventHelper, parentHwnd);
                    });
                }
                catch
                {
                    // On failure the apartment thread is shut down and the field nulled before
                    // rethrowing, so the next call starts from scratch.
                    if (_wpfApartment != null)
                        closeWpfApartment();
                    throw;
                }
            }

            return _wpfApartment;
        }

        internal void FireLoaded() { Loaded?.Invoke(); }
        internal void FireClosed() { Closed?.Invoke(); }

        public void Close()
        {
            // The window belongs to the apartment thread, so it must be closed there before the
            // apartment is torn down.
            _wpfApartment?.Invoke(() => { _wizardWindow?.Close(); });

            _wizardWindow = null;
            closeWpfApartment();
        }

        private void closeWpfApartment()
        {
            _wpfApartment?.Dispose();
            _wpfApartment = null;
        }

        public void Dispose()
        {
            _wpfApartment?.Dispose();
            _wpfApartment = null;
        }

        internal class EventHelper
        {
            private readonly ActivationWizardComClass _parent;
            private readonly Dispatcher _callerThreadDispatcher;

            internal EventHelper(ActivationWizardComClass parent)
            {
                _parent = parent;
                // Captures the dispatcher of the constructing thread. Events are posted there
                // asynchronously so handlers never run on the WPF thread.
                _callerThreadDispatcher = Dispatcher.CurrentDispatcher;
            }

            public void FireLoaded() { _callerThreadDispatcher.InvokeAsync(() => _parent.FireLoaded()); }
            public void FireClosed() { _callerThreadDispatcher.InvokeAsync(() => _parent.FireClosed()); }
        }

        internal class WizardWindow : TorletraV2ActivateWizard
        {
            private readonly EventHelper _events;
            internal WizardWindow(EventHelper events, IntPtr parent) : base(parent)
            {
                _events = events;
                Loaded += WizardWindow_Loaded;
                // Stays hidden until ShowDialog calls Show.
                Visibility = Visibility.Hidden; // Window is closed now. The caller will order it shown.
                ShowActivated = true;
                ShowInTaskbar = false;
            }

            private void WizardWindow_Loaded(object sender, RoutedEventArgs e)
            {
                _events?.FireLoaded();
            }

            protected override void OnClosed(EventArgs e)
            {
                var _ = OwnerHandle;
                // Focus is handed back to the owner window before closing completes and Closed is
                // raised.
                NativeMethods.SetFocus(OwnerHandle);
                base.OnClosed(e);
                _events.FireClosed();
            }
        }

        #endregion
    }
    internal class WpfApartment : IDisposable
    {
        private System.Threading.Thread _thread = null;
        public TaskScheduler TaskScheduler
        {
            get; private set;
        }

        GoogleCustom.Apis.Logging.ILogger _log = ApplicationContext.Logger.ForType<WpfApartment>();

        /// <summary>
        /// Blocks the caller until the new thread's dispatcher is running and its scheduler is
        /// available.
        /// </summary>
        public WpfApartment()
        {
            var tcs = new TaskCompletionSource<TaskScheduler>();
            _thread = new System.Threading.Thread((_) =>
            {
                // Let the constructor know to stop waiting.
                Dispatcher.CurrentDispatcher.InvokeAsync(() => tcs.SetResult(TaskScheduler.FromCurrentSynchronizationContext()), DispatcherPriority.ApplicationIdle);

                // Now we start running in the WPF thread. Attach a dispatcher unhandled exception handler.
                Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;

                // Run the Dispatcher.
                Dispatcher.Run();
            })
            { Name = "TorletraWpfApartment" };

            // WPF windows require an STA thread.
            _thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // A background thread does not keep the process alive if Dispose is never called.
            _thread.IsBackground = true;

            _thread.Start();

            TaskScheduler = tcs.Task.GetAwaiter().GetResult();

            // While we are at it, attach the TaskScheduler to log task exceptions
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            if (e is null)
            {
                return;
            }

            // Marks the exception observed so it is only logged.
            e.SetObserved();

            if (e.Exception?.InnerException is not null)
            {
                _log?.Error("TaskScheduler_UnobservedTaskException", e.Exception.InnerException);
            }
        }

        private void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e is null)
            {
                return;
            }

            // Marking it handled keeps the dispatcher, and with it the wizard thread, running
            // after an exception; the exception is only logged.
            e.Handled = true;

            if (e.Exception is not null)
            {
                _log?.Error("CurrentDispatcher_UnhandledException", e.Exception);
            }
        }

        /// <summary>
        /// Shut us down. At some later time.
        /// .. Except that there's no way to signal a Thread/Dispatcher to shut down normally. So
        /// we run ourselves a bit of code (on the Dispatcher's thread) that asks nicely and we wait
        /// for the thread to stop.
        /// </summary>
        public void Dispose()
        {
            if (TaskScheduler is not null)
            {
                var ts = TaskScheduler;
                // Clearing the scheduler first makes a second Dispose call a no-op.
                TaskScheduler = null;

                if (_thread?.IsAlive is true)
                {
                    try
                    {
                        // ExitAllFrames runs on the apartment thread and makes Dispatcher.Run
                        // return, so the thread ends. The finally clause joins even if scheduling
                        // throws.
                        Task.Factory.StartNew(() => Dispatcher.ExitAllFrames(), System.Threading.CancellationToken.None, TaskCreationOptions.None, ts).GetAwaiter().GetResult();
                    }
                    finally
                    {
                        _thread.Join();
                    }
                }
                _thread = null;
            }
        }

        /// <summary>
        /// Invokes an action on the wpf apartment thread, with the TaskScheduler of that thread
        /// as the TaskScheduler context.
        /// </summary>
        /// <param name="action"></param>
        public void Invoke(Action action)
        {
            // Blocks until the action finishes on the apartment thread. GetResult rethrows the
            // original exception, not an AggregateException.
            Task.Factory.StartNew(action, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler).GetAwaiter().GetResult();
        }

        public TResult Invoke<TResult>(Func<TResult> func)
        {
            return Task.Factory.StartNew(func, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Fire and forget wrapper version for an Action
        /// </summary>
        /// <param name="action"></param>
        public Task Run(Action action, System.Threading.CancellationToken token = default)
        {
            return Task.Factory.StartNew(action, token, TaskCreationOptions.None, TaskScheduler);
        }

        /// <summary>
        /// Fire and forget wrapper version for a Func
        /// </summary>
        /// <param name="func"></param>
        public Task<TResult> Run<TResult>(Func<TResult> func, System.Threading.CancellationToken token = default)
        {
            return Task.Factory.StartNew(func, token, TaskCreationOptions.None, TaskScheduler);
        }

        /// <summary>
        /// Fire and forget wrapper version for a Func
        /// </summary>
        /// <param name="func"></param>
        public Task Run(Func<Task> func, System.Threading.CancellationToken token = default)
        {
            // Unwrap makes the returned task finish when the inner async work does, not when it
            // first yields.
            return Task.Factory.StartNew(func, token, TaskCreationOptions.None, TaskScheduler).Unwrap();
        }

        /// <summary>
        /// Fire and forget wrapper version for a Func
        /// </summary>
        /// <param name="func"></param>
        public Task<TResult> Run<TResult>(Func<Task<TResult>> func, System.Threading.CancellationToken token = default)
        {
            return Task.Factory.StartNew(func, token, TaskCreationOptions.None, TaskScheduler).Unwrap();
        }
    }
}
