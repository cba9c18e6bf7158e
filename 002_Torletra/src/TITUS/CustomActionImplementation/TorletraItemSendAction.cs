/*
 * Implements a send-time custom action that hands an outgoing Outlook mail to the Torletra add-in
 * window and blocks until the add-in reports an outcome. Initialize sets up logging from a
 * registry-located config, finds the add-in window once, and prepares a 30-second timer. Execute
 * parses the configured key=value options into a TitusEncryptOptions, sends a message to that
 * window with the compose window handle and the marshalled options, then spins on three named
 * events. The fail-fast, error and success events, plus the timer-set timeout flag, decide whether
 * sending may continue. User-facing text is collected in ExecutionResultMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GoogleCustom.Apis.Logging;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Torletra;
using Titus.CustomAction.Interface;
using Torletra.Extensibility;
using System.Timers;
using System.IO;

namespace TITUS.CustomActionImplementation
{
    /// <summary>
    /// Send-time custom action that asks the Torletra add-in window to encrypt the outgoing mail,
    /// then polls three named events to learn the outcome.
    /// </summary>
    [Serializable]
    [GuidAttribute("24F40B04-AF79-4C62-81BD-072480F675C4")]
    public class TorletraItemSendAction : ITITUSCustomAction
    {
        private ILogger log;
        /// <summary>
        /// Named auto-reset event, starting unsignalled, that Torletra sets on success; because it
        /// is named, any code opening the same name shares it.
        /// </summary>
        private readonly EventWaitHandle titusWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSend");
        /// <summary>
        /// Named event that Torletra sets when encryption fails; Execute checks it before success,
        /// so a failure wins if both are set.
        /// </summary>
        private readonly EventWaitHandle titusErrorWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSendError");
        /// <summary>
        /// Named event that Torletra sets when it has already shown the user its own dialog; it is
        /// checked first of the three.
        /// </summary>
        private readonly EventWaitHandle titusCustomActionFailFastWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "Torletra.TitusCustomActionOnSendFailFast");
        public IList<string> ExecutionResultMessages { get; set; } = new List<string>();
        /// <summary>
        /// Found once in Initialize; while it stays zero, every Execute fails.
        /// </summary>
        private IntPtr torletraAdxWindowHandle = IntPtr.Zero;
        System.Timers.Timer timer;
        /// <summary>
        /// Set from the timer's thread and read by the polling loop in Execute; reset to false
        /// before each wait.
        /// </summary>
        private bool isTimedOut;
        private const string TITUS_PREFIX = "Titus: ";
        public TorletraItemSendAction()
        {
        }
        #region ITITUSCustomAction Members

        public string Name
        {
            get { return "TorletraEncrypt"; }
        }

        public string ID
        {
            get { return "{24F40B04-AF79-4C62-81BD-072480F675C4}"; }
        }

        public string ImplementsInterfaceVersion
        {
            get { return "1.0"; }
        }

        public int Timeout
        {
            // Any value passed in is discarded; the wait limit comes only from the timer built in
            // Initialize.
            set
            {
            }
        }

        public string ActionDefinition
        {
            get { return ""; } 
        }

        public bool Initialize(object parentApplication, string parentApplicationName, string parentApplicationVersion,
            string titusPEPName, string titusPEPVersion, string logPath, string tempPath)
        {
            try
            {
                // A logging setup failure, such as a missing registry entry, makes the whole
                // action report that it could not initialize.
                initializeLogging();
            }
            catch
            {
                return false;
            }

            // Searches the current Outlook process for a window whose caption starts with the
            // given prefix, ignoring case.
            torletraAdxWindowHandle = NativeMethods.FindWindowInProcess(Process.GetCurrentProcess(), caption => caption.StartsWith("Torletra For Outlook_{", StringComparison.OrdinalIgnoreCase));
            // Created stopped; Execute enables it per send. AutoReset only matters if it is left
            // running, since the loop exits on the first elapse.
            timer = new System.Timers.Timer { Interval = 30000, AutoReset = true };
            timer.Elapsed += Timer_Elapsed;

            return true;
        }

        public bool Execute(object parentObject, string parentObjectType, string eventName, Dictionary<string, List<string>> metadata, string additionalProperties, bool allowModifications)
        {
            // When changes to the item are not allowed, the action does nothing and lets sending
            // proceed.
            if (!allowModifications)
                return true;


            // Cleared per call so that text from a previous send does not carry over.
            this.ExecutionResultMessages.Clear();

            try
            {
                if (!(parentObject is MailItem mailItem))
                {
                    log?.Error("Titus: Required parameter null", "mailItem was null, but we expect a value to proceed.");
                    ExecutionResultMessages.Add("An unexpected error ocurred");
                    return false;
                }


                if (torletraAdxWindowHandle == IntPtr.Zero)
                {
                    log?.Error("Titus: Required parameter null", "couldn't find torletra adx window");
                    ExecutionResultMessages.Add("An unexpected error ocurred");
                    return false;
                }

                // Handle of the compose window, passed to the add-in as the message's first
                // parameter.
                var mailInspectorHwnd = mailItem.GetActiveWindowHandle();

                if (mailInspectorHwnd == IntPtr.Zero)
                {
                    log?.Error("Titus: Required parameter null", "couldn't find compose inspector window");
                    ExecutionResultMessages.Add("An unexpected error ocurred");
                    return false;
                }

                // Any bad line fails the whole action rather than sending with partly applied
                // options.
                if (!parseAdditionalProperties(additionalProperties, out TitusEncryptOptions encryptOptions))
                {
                    log?.Error("Titus: Titus: Additional properties parsing failed", "One or more parsing errors occurred");
                    ExecutionResultMessages.Add("The custom action configuration is invalid and couldn't be read in.");
                    return false;
                }

                // Reset before signalling the add-in so that an event left set by an earlier send
                // cannot end this wait early.
                titusWaitHandle.Reset();
                titusErrorWaitHandle.Reset();
                titusCustomActionFailFastWaitHandle.Reset();
                var encryptOptionsPtr = NativeMethods.MarshalStructureToPtr(encryptOptions);
                // The options reach the add-in as a pointer to an unmanaged copy of the structure,
                // with the compose window as the other parameter.
                NativeMethods.SendMessage(torletraAdxWindowHandle, (uint)AddinModuleMessages.TitusCalling, mailInspectorHwnd, encryptOptionsPtr);

                isTimedOut = false;

                // The timeout is only armed for mails without attachments; with attachments the
                // loop waits until one of the events is set.
                if (mailItem.Attachments.Count == 0)
                {
                    this.timer.Enabled = true;
                }

                while (true)
                {
                    // Pumping window messages keeps Outlook's UI thread responsive, so Torletra's
                    // windows and dialogs can work while this loop polls.
                    System.Windows.Forms.Application.DoEvents();

                    // There are certain outcomes where we know that Torletra is going to display a dialog box. When that is the case
                    // we want to prevent Titus from displaying a generic dialog before we get a chance to tell the user what Torletra needs
                    // Since both this method and Torletra's are synchronous inside Titus, Titus won't display anything until one of those finishes.
                    // So what we need to do is have torletra signal a wait handle letting us know what desired outcome has been identifed, and suppress the error that Titus OnSend will give us.
                    if (titusCustomActionFailFastWaitHandle.WaitOne(0))
                    {
                        log?.Info("Titus: Titus OnSend action failed because Torletra displayed a dialog to the user");
                        ExecutionResultMessages.Add("Sending was prevented. Please refer to the previous dialog that was shown.");

                        return false;
                    }

                    // WaitOne(0) tests without blocking and, on an auto-reset event, consumes the
                    // signal.
                    if (titusErrorWaitHandle.WaitOne(0))
                    {
                        log?.Info("Titus: Titus OnSend action failed because Torletra context signaled the error wait handle");
                        ExecutionResultMessages.Add("An unexpected error occurred while encrypting the message.");
                        return false;
                    }

                    if (isTimedOut)
                    {
                        // With the 30000 ms interval this logs "30 seconds".
                        log?.Info($"{TITUS_PREFIX}Titus OnSend action timed out after {timer.Interval / 1000} seconds.");
                        ExecutionResultMessages.Add($"The Torletra custom action did not complete in the expected timeframe (timeout).");
                        return false;
                    }

                    // Success is tested last, so a fail-fast, error or timeout seen in the same
                    // pass takes precedence.
                    if (titusWaitHandle.WaitOne(0))
                    {
                        break;
                    }

                }


            }
            catch (System.Exception ex)
            {
                // Exceptions are logged but add no user message, so the support line below is not
                // appended for them.
                log?.Error(TITUS_PREFIX + ex.Message, ex);
                return false;
            }
            finally
            {
                // Runs on every return path after the try; any user message gets the support hint
                // appended, and the timer is stopped so it cannot time out a later send.
                if (ExecutionResultMessages.Any()) ExecutionResultMessages.Add("Please see log for details or contact support.");
                this.timer.Enabled = false;
            }


            return true;
        }

        /// <summary>
        /// An empty or whitespace string yields default options and success. Otherwise every line
        /// is parsed even after a failure, and the result is false if any line failed.
        /// </summary>
        private bool parseAdditionalProperties(string additionalProps, out TitusEncryptOptions encryptOptions)
        {
            encryptOptions = new TitusEncryptOptions();

            if (string.IsNullOrWhiteSpace(additionalProps)) return true;

            bool outcome = true;

            // Handles Windows, old Mac and Unix line endings; blank lines are dropped.
            var propLines = additionalProps.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var prop in propLines)
            {

                // Exactly one '=' is required; "ExpiresDays=1=2" splits into three parts and is
                // rejected.
                var keyValue = prop.Split('=');

                if (keyValue.Length == 2)
                {
                    try
                    {
                        keyValue[0] = keyValue[0].Trim();
                        keyValue[1] = keyValue[1].Trim();

                        switch (keyValue[0])
                        {
                            case "ExpiresHours":
                                // int.Parse throws on text like "two"; the catch below turns that
                                // into a failed line.
                                encryptOptions.ExpirationHours = int.Parse(keyValue[1]);
                                break;
                            case "ExpiresDays":
                                encryptOptions.ExpirationDays = int.Parse(keyValue[1]);
                                break;
                            case nameof(encryptOptions.PreventForwarding):
                                // Convert.ToBoolean accepts "true" or "false" in any case; other
                                // text throws and fails the line.
                                encryptOptions.PreventForwarding = Convert.ToBoolean(keyValue[1]);
                                break;
                            case nameof(encryptOptions.EnableWatermarking):
                                encryptOptions.EnableWatermarking = Convert.ToBoolean(keyValue[1]);
                                break;
                            case nameof(encryptOptions.EnableOneClick):
                                encryptOptions.EnableOneClick = Convert.ToBoolean(keyValue[1]);
                                break;
                            default:
                                // Unknown keys are logged and fail the parse, but the remaining
                                // lines are still read.
                                log?.Debug($"Unhandled key found: {keyValue[0]}");
                                outcome = false;
                                break;
                        }

                        // Recomputed after every line from the current time, so the last line
                        // decides the stored value. Example: ExpiresHours=2 and ExpiresDays=1 give
                        // UtcNow plus 2 hours plus 1 day.
                        if (encryptOptions.ExpirationHours > 0 || encryptOptions.ExpirationDays > 0)
                        {
                            var dt = DateTime.UtcNow;

                            dt = dt.AddHours(encryptOptions.ExpirationHours);

                            encryptOptions.ExpirationDate = dt.AddDays(encryptOptions.ExpirationDays);
                        }

                    }
                    catch (System.Exception ex)
                    {
                        log?.Error($"{TITUS_PREFIX}{ex.Message}", ex);
                        outcome = false;
                    }
                }
                else
                {
                    log?.Debug($"Titus: Tried to split a line in 'additionalParameters' using the '=' sign, but one wasn't present. Line: '{prop}'");
                    outcome = false;
                }
            }

            return outcome;
        }

        #endregion

        private void initializeLogging()
        {
            // The per-user policy key is tried before the machine-wide one.
            var installpath = getCustomActionInstallpath(Registry.CurrentUser) ?? getCustomActionInstallpath(Registry.LocalMachine);
            // The log config is looked for under the parent of InstallPath; with no parent, or no
            // registry entry, initialization throws.
            var extensionDir = installpath == null ? null : System.IO.Directory.GetParent(installpath)?.FullName;
            if (extensionDir == null) throw new System.Exception($"{TITUS_PREFIX}Can't load the log4net xml config");

            var extLogConfigPath = Path.Combine(extensionDir, @"Logging\log4netConfig.xml");
            // ConfigureAndWatch also reloads the log4net settings when that file changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(extLogConfigPath));

            // A file logger is registered only if no real logger exists yet, so one set up
            // elsewhere in the process is kept.
            if (Torletra.ApplicationContext.Logger is NullLogger)
                Torletra.ApplicationContext.RegisterLogger(new Torletra.Logging.FileLogger());

            this.log = Torletra.ApplicationContext.Logger.ForType<TorletraItemSendAction>();
        }

        private string getCustomActionInstallpath(RegistryKey root)
        {
            // Returns null when the policy key for this action is absent under the given root.
            using( var actionKey = root.OpenSubKey("Software\\Policies\\TITUS\\Message Classification for Microsoft Outlook\\Custom Actions\\TorletraEncrypt"))
            {
                return actionKey?.GetValue("InstallPath").ToString();
            }
        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread pool thread, not the thread running
        /// Execute's loop.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            isTimedOut = true;
        }


    }

}
