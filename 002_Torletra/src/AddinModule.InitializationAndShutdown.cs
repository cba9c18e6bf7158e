/*
 * Startup, shutdown and account-status logic for the add-in module. initializeTorletra runs once
 * at a time on the calling thread: it creates the forms, captures that thread's
 * SynchronizationContext as UiContext and posts a MAPI-init message, then starts a background
 * sequence that posts explorer-refresh, DLP-refresh and update-check messages spaced out by
 * delays. Work that must run on the UI side is handed back either through SendMessage codes or
 * through UiContext.Send. The shutdown helpers dispose timers and forms and release COM objects.
 * The address helpers compare Outlook's SMTP addresses with UserSettingsCollection to sort
 * accounts into active and inactive.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using AddinExpress.MSO;
using GoogleCustom.Apis.Logging;
using Newtonsoft.Json;
using Outlook = Microsoft.Office.Interop.Outlook;
using Torletra.Analytics;
using Torletra.AutoUpdates;
using Torletra.COMWrappers;
using Torletra.DataLossPrevention;
using Torletra.Forms.LargeAttachment;
using Torletra.Forms.LogMonitor;
using Torletra.Forms.Settings;
using Torletra.Json;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Properties;
using Torletra.Util;
using QuareNex.v2;

namespace Torletra
{
	/// <summary>
	/// A module for managing application-wide logic and state for an add-in.
	/// </summary>
    public sealed partial class AddinModule : ADXAddinModule
	{
        /// <summary>
        /// Integer forms of AddinModuleMessages values, passed to SendMessage so that timer
        /// callbacks and background tasks can hand work back to the module's message processing
        /// instead of doing it on their own thread.
        /// </summary>
        private const int MsgRefreshActiveOutlookExplorer = (int)AddinModuleMessages.RefreshActiveExplorerForm;
        private const int MsgUpdateCheck = (int)AddinModuleMessages.RunUpdate;
        private const int MsgRefreshDlpPolicies = (int)AddinModuleMessages.RunDlpUpdate;
        private const int MsgRefreshDlpRulesMainThread = (int)AddinModuleMessages.RefreshDlpRules;
        private const int MsgInitMainThreadMapi = (int)AddinModuleMessages.InitMainThreadMapi;

        /// <summary>
        /// Passed as the options argument to both update dialogs in checkForUpdates, which are
        /// shown from a background task rather than from Outlook's UI thread.
        /// </summary>
        private const MessageBoxOptions TopMostMessageBoxOption = (MessageBoxOptions)0x40000;

        #region Shutdown Timers

        /// <summary>
        /// Shutdowns all active timers. Cleanup method used to break any circular dependencies.
        /// </summary>
        private void shutdownAllTimers()
	    { //Stop and close out timer object.
	        // The three timer collections are handled the same way: null entries are filtered out,
	        // and each Dispose has its own empty catch so one failing timer does not stop the rest
	        // from being disposed.
	        if (Timers.Count > 0)
	        { //Go through the timer collection and make sure we invoke any active items
	            foreach (var timer in Timers.Where(timer => timer != null))
	            {
	                try
	                {
	                    timer.Dispose();
	                }
	                catch { }
	            }
	        }

	        if (ThreadTimers.Count > 0)
	        { //Go through the timer collection and make sure we invoke any active items
	            foreach (var timer in ThreadTimers.Where(timer => timer != null))
	            {
	                try
	                {
	                    timer.Dispose();
	                }
	                catch { }
	            }
	        }

	        if (FormTimers.Count > 0)
	        { //Go through the timer collection and make sure we invoke any active items
	            foreach(var timer in FormTimers.Where(timer => timer != null))
	            {
	                try
	                {
                        timer.Dispose();
	                }
	                catch{ }
	            }
	        }
	    }
        #endregion Shutdown Timers

        #region Shutdown Redemption

	    /// <summary>
        /// Shutsdown redemption to remove hooks for the current session outlook instance.
        /// </summary>
        /// <param name="isAppExiting"><b>True</b> if Outlook is exiting, otherwise <b>False</b></param>
	    private void shutdownRedemption(bool isAppExiting)
	    {
            // Nothing is released unless Outlook itself is exiting, so calling this with false has
            // no effect.
            if (isAppExiting)
            {
                try
                {
                    if (MainThreadMapiobject != null)
                    {
                        // The release and the nulling happen together under
                        // MainThreadMapiobjectLock, so code that takes the same lock sees either a
                        // usable object or null. Nulling it also makes a second shutdown call skip
                        // the release.
                        lock (MainThreadMapiobjectLock)
                        {
                            COMHelper.ReleaseComObject(MainThreadMapiobject);
                            MainThreadMapiobject = null;
                        }
                    }

	                if (mainThreadRdoSession != null)
	                {
                        // Released outside the lock; an exception from the first release jumps to
                        // the shared catch and skips this one.
                        COMHelper.ReleaseComObject(mainThreadRdoSession);
                        mainThreadRdoSession = null;
	                }
                }
                catch { }
            }
	    }
        #endregion Shutdown Redemption

        #region Shutdown Form Components

        /// <summary>
        /// Shutsdown and releases all objects created for the add-in module.
        /// </summary>
	    private void shutdownFormComponents()
	    {
            // IsDisposed keeps an already-closed form from being disposed twice. The field is
            // nulled either way, so a repeated shutdown call does nothing.
            if (LargeAttachmentForm != null)
	        { //Invoke the dispose method which calls the close method.
	            if (!LargeAttachmentForm.IsDisposed)
	            {
	                LargeAttachmentForm.Dispose();
	            }
	            LargeAttachmentForm = null;
	        }

	        if (_logMonitorForm != null)
	        {
	            if (!_logMonitorForm.IsDisposed)
	            {
	                _logMonitorForm.Dispose();
	            }
	            _logMonitorForm = null;
	        }
	    }
        #endregion Shutdown Forms

        /// <summary>
        /// Refresh DLP rules from the Secure service
        /// </summary>
	    private void refreshDlpRulesMainThread()
	    {
	        // Only posts the message; the refresh itself runs wherever
	        // MsgRefreshDlpRulesMainThread is handled.
	        SendMessage(MsgRefreshDlpRulesMainThread);
        }

        /// <summary>
        /// Refresh DLP Rules
        /// </summary>
        private async void refreshDlpRules()
        {
            // Stamped before the work starts, so it records when a refresh was attempted even if
            // the refresh then fails.
            DlpRulesRefreshedAt = DateTime.Now;
            try
            {
                // The work runs on the thread pool. Because the task is awaited, exceptions thrown
                // inside it reach the catch below instead of being lost by this async void method.
                await Task.Run(async () =>
                            {
                                var sw = new Stopwatch();
                                sw.Start();

                                // The pipeline message is given the live settings collection. DLP
                                // objects are loaded only after ExecuteAsync completes, so they
                                // are built from the collection as it stands after the pipeline
                                // has run.
                                var refreshDlpRules = new RefreshDlpRules
                                                      {
                                                          Msg =
                                                          {
                                                              UserSettingsCollection =
                                                              (IList<UserSettingsOutlook>)
                                                              UserSettingsCollection
                                                          }
                                                      };

                                await refreshDlpRules.ExecuteAsync().ConfigureAwait(false);

                                //Load the new DLP objects
                                DlpManager.Instance.LoadDlpObjectsFromUserSettings((IList<UserSettingsOutlook>)UserSettingsCollection);

                                sw.Stop();
                                // The measured time covers both the pipeline and the DLP load.
                                _log.Info("RefreshDlpRules took {0}ms", sw.ElapsedMilliseconds);
                            });
            }
            catch (Exception ex)
            {
                _log?.Error("RefreshDlpRules", ex);
            }
        }


	    /// <summary>
	    /// Update the user settings from Accounts
	    /// </summary>
	    public Task RefreshUserSettings(IList<SmtpAddressBundle> currentOutlookEmailAddresses = null)
        {
            try
            {
                // A null or empty argument makes the method query Outlook through COMHelper for
                // the addresses.
                var validEmailAccounts = currentOutlookEmailAddresses.IsNullOrEmpty()
                    ? COMHelper.GetSmtpAddresses()
                    : currentOutlookEmailAddresses;

                // Runs synchronously on the caller's thread before the background task is queued.
                ApplicationContext.ResetUserSettings();
                // The returned task lets callers await the refresh. An exception inside the lambda
                // is not caught by the catch below; it faults the returned task instead.
                var retVal = Task.Run(async () =>
                {
                    _log.Info("RefreshUserSettings Loaded {0} accounts", UserSettingsCollection.Count);
                    var validateUsers = new ValidateUserSettings
                    {
                        Msg =
                        {
                            UserSettingsCollection = (IList<UserSettingsOutlook>)UserSettingsCollection
                        }
                    };

                    await validateUsers.ExecuteAsync();

                    if (validEmailAccounts != null)
                    {
                        _log.Info("RefreshUserSettings Found {0} valid email accounts", validEmailAccounts.Count);
                    }

                    // The first settings entry becomes the analytics user. If there is none, a
                    // placeholder is built from the last SMTP address: with addresses [a, b] and
                    // an empty collection, UserId becomes b. With an empty address list, UserId is
                    // null.
                    AnalyticsManager.DefaultUser = UserSettingsCollection.FirstOrDefault();
                    if (AnalyticsManager.DefaultUser == null && validEmailAccounts != null)
                    {
                        AnalyticsManager.DefaultUser = new UserSettingsOutlook
                                                           {
                                                               UserSettingsBundle = {UserId = validEmailAccounts?.LastOrDefault()?.SmtpAddress}
                                                           };
                    }

                    DlpManager.Instance.LoadDlpObjectsFromUserSettings((IList<UserSettingsOutlook>)UserSettingsCollection);

                    // Send runs the delegate synchronously on the captured UI context. It is
                    // skipped while UiContext is still null, that is, before initializeTorletra
                    // has set it. ToList snapshots the wrappers under the lock before each one
                    // refreshes.
                    UiContext?.Send(s =>
                    {
                        lock (_wrappedInspectorsOrExplorersSyncRoot)
                        {
                            _wrappedInspectorsOrExplorers.Values.ToList()
                                .ForEach(w => w.RefreshUserSettings());
                        }
                    }, null);

                    _log.Info("RefreshUserSettings Resulted with {0} accounts in UserSettings.", UserSettingsCollection.Count);
                }, _cancellationTokenSource.Token);

                return retVal;
            }
            catch (Exception ex)
            {
                _log?.Error("RefreshUserSettings", ex);
            }

            // Reached only when something throws before the task is created, so callers that await
            // the result must handle null.
            return null;
	    }

        /// <summary>
        /// Returns a list of pending user settings that have been activated via Torletra accounts.
        /// </summary>
        public IList<UserSettingsOutlook> PendingUserSettings()
	    {
	        var resumable = new List<UserSettingsOutlook>();
	        try
	        {
                // Starts from inactive settings only. Because the query is lazy, the filters run
                // during the foreach below, inside the try.
                var userSettings = UserSettingsCollection.Where(u => !u.IsActive);

                var excludeList = OptionsManager.UpdateSettings.EmailAddressesExcludedFromAuthorization;
                if (excludeList?.Count > 0) //Remove any user accounts that don't need authorization
                {
                    userSettings = userSettings.Where(
                    resumableUserSetting => 
                            excludeList.All(excludedSmtpAddress =>
                                    string.Compare(resumableUserSetting.UserId,
                                        excludedSmtpAddress, StringComparison.OrdinalIgnoreCase) != 0));
                }

                foreach (var userSetting in userSettings)
	            {
	                // Links with no expiration string are ignored. Strings that fail to parse are
	                // skipped without error.
	                foreach (var activationLink in userSetting.ActivationLinks.Where(
	                    activationLink => activationLink.ExpirationDateTime != null))
	                {
	                    DateTime expirationDateTime;
	                    if (DateTime.TryParse(activationLink.ExpirationDateTime, out expirationDateTime))
	                    {
	                        // Both sides are compared in UTC. A link expiring tomorrow qualifies
	                        // the account; an account whose links have all expired does not.
	                        if (expirationDateTime.ToUniversalTime() > DateTime.UtcNow)
	                        {
	                            resumable.Add(userSetting);
                                // Stops after the first valid link, so each account is added at
                                // most once.
                                break;
	                        }
	                    }
	                }
	            }
            }
            catch (Exception ex)
            {
                _log?.Error("PendingUserSettings", ex);
            }

            // On an exception, whatever was collected before the failure is returned.
            return resumable;
	    }

        /// <summary>
        /// Initialize the addin and its objects, called when the "autoload" message is received
        /// </summary>
        private async void initializeTorletra()
        {
            // Guards against overlapping runs. The flag is cleared in finally, so a later call can
            // run again after this one finishes or fails.
            if (IsInitializeTorletraRunning)
            {
                Debug.WriteLine("InitializeTorletra Already Running, Exiting.");
                return;
            }

            IsInitializeTorletraRunning = true;
            try
            {
                //Check if this version of Outlook is supported
                outlookVersionNotSupportedWarning();

                //Enable the add-in
                RegistryHelper.EnableTorletraAddin();

                Debug.WriteLine("TorletraAnimationForm/MainForm created - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
                // The forms are created on the calling thread, the same thread whose
                // SynchronizationContext is captured next. This is also why UiContext must be
                // captured here rather than after an await.
                LargeAttachmentForm = new TorletraLargeAttachmentForm();
                _logMonitorForm = new Forms.LogMonitor.LogMonitorForm();

                //Configure the sync context
                UiContext = SynchronizationContext.Current;

                Debug.WriteLine("TorletraAnimationForm/MainForm done - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);

                //Set up handling the Torletra Ribbon
                selectionChangeDelayTimer = new System.Threading.Timer(state =>
                                                        {
                                                                SendMessage(MsgRefreshActiveOutlookExplorer);
                                            Debug.WriteLine(
                                                $"selectionChangeDelayTimer triggered RefreshActiveExplorerForm at {DateTime.Now:O}");
                                        }, null, Timeout.Infinite, Timeout.Infinite);

                // Posted before the background preparation starts, so main-thread MAPI setup is
                // queued ahead of the refresh messages that sequence sends.
                SendMessage(MsgInitMainThreadMapi);

                Debug.WriteLine("Async DoPreparationWorkInBackground start - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);

                // doPreparationWorkInBackground is async void, so this task completes when that
                // method reaches its first incomplete await. The lines after it can run while the
                // preparation sequence is still waiting on its delays.
                await Task.Run(() => doPreparationWorkInBackground(), _cancellationTokenSource.Token);
                Debug.WriteLine("Async DoPreparationWorkInBackground done - {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);

                _log.Debug("Tracking culture as: " + UiCultureManager.CurrentCulture.EnglishName + " - " +
                          UiCultureManager.CurrentCulture.Name);
                // Not awaited; language tracking runs independently of ribbon initialization.
                Task.Run(UiCultureManager.TrackLanguageDetected, _cancellationTokenSource.Token);

                //Determines if the ribbon should be enabled or disabled based on current environment
                InitializeRibbonState();
            }
            catch (Exception ex)
            {
                _log?.Error("initializeTorletra", ex);
            }
            finally
            {
                IsInitializeTorletraRunning = false;
            }
        }

	    #region Generic Methods

	    /// <summary>
	    /// Sets/refreshes the ExplorerForm and displays the welcome screen and email ribbons appropriately.
	    /// </summary>
	    public void ForceExplorerRibbonRefresh()
	    {
	        // Outlook collections are 1-based, so index 1 is the first explorer and, below, the
	        // first selected item.
	        var explorer = OutlookApp.Explorers[1];
            // When several items are selected, only the first is re-added, so the selection
            // shrinks to that single item.
            var selectedObject = explorer?.Selection.Count > 0 ? explorer?.Selection[1] : null;

	        if (selectedObject == null) return;

	        // Clearing and re-adding the same item makes Outlook raise selection changes without
	        // changing what the user is looking at. With nothing selected, the method returns
	        // earlier and leaves the selection as it was.
	        explorer?.ClearSelection();
	        explorer?.AddToSelection(selectedObject);
	    }

        #endregion

        #region version check

        private void outlookVersionNotSupportedWarning()
        {
            // When CurrentInstance is null, the lifted comparison null <= 12 is false and no
            // warning is shown.
            if (CurrentInstance?.HostMajorVersion <= 12)
            {
                _log.Info("NOTSUPPORTEDWARNING: User was warned this version of Outlook {0} is not supported.",
                    CurrentInstance.HostMajorVersion);
                var message = Resources.outlookVersionNotSupported_message;
                var caption = string.Format(Resources.outlookVersionNotSupported_title, CurrentInstance.HostVersion);
                // The message box is modal, so initialization waits here until the user closes it.
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion version check

        private async void doPreparationWorkInBackground()
        {
            try
            {
                // The onboarding step completes before any of the messages below are sent.
                await searchForNewAccountsAndShowOnboarding();

                // Polls every 2 seconds until IsInternetAvailable holds either true or false, or
                // until shutdown is requested. Only a known value, not a true one, is required to
                // continue.
                while (!IsInternetAvailable.HasValue && !_cancellationTokenSource.IsCancellationRequested)
                {
                    await Task.Delay(2000, _cancellationTokenSource.Token);
                }

                Debug.WriteLine("Refresh Explorer FORM started: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
                // Skipped when the user already has the explorer form open.
                if (!OlExplorerFormVisible) //Only refresh if a user hasn't opened up the explorer window.
                {

                    SendMessage(MsgRefreshActiveOutlookExplorer);
                    Debug.WriteLine("Refresh Explorer FORM sent: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
                }

                // The steps are staggered: if connectivity becomes known at time t, the explorer
                // refresh is sent at t, the DLP refresh at t+10s and the update check at t+20s.
                await Task.Delay(10000, _cancellationTokenSource.Token);
                Debug.WriteLine("DLP Update Start: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
                SendMessage(MsgRefreshDlpPolicies);
                Debug.WriteLine("DLP Update Sent: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);

                await Task.Delay(10000, _cancellationTokenSource.Token);
                Debug.WriteLine("Update Start: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
                SendMessage(MsgUpdateCheck);
                Debug.WriteLine("Update Sent: {0}:{1,4}", DateTime.Now.Second, DateTime.Now.Millisecond);
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception ex)
            {
                _log?.Info("doPreparationWorkInBackground", ex);
            }
        }

        /// <summary>
        /// Check for updates via the UpdateManager object
        /// </summary>
        private void checkForUpdates(bool hasUpdates, string oldVersion, string newVersion)
        {
            try
            {
                // Only one update dialog can be pending at a time; a call made while one is
                // showing returns immediately.
                if (showingUpdatesDialog) return;
                showingUpdatesDialog = true;

                // LongRunning gives the blocking MessageBox its own thread rather than tying up a
                // pool thread.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        if (hasUpdates)
                        {
                            var dialogResult = MessageBox.Show(Resources.checkForUpdates_message,
                                Resources.checkForUpdates_title,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button1,
                                TopMostMessageBoxOption);

                            // Yes passes true and No passes false; the install decision itself is
                            // left to UpdateManager.
                            UpdateManager.Instance.ClientInstallChoice((dialogResult == DialogResult.Yes));
                        }
                        else
                        {
                            // With no update available, the message shows the currently installed
                            // file version instead.
                            MessageBox.Show(Resources.checkForUpdates2_message + " " + Utils.GetAssemblyFileVersion() + ".",
                                Resources.checkForUpdates_title,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1,
                                TopMostMessageBoxOption);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Info("checkForUpdates-SpawnedTask", ex, string.Empty);
                    }
                    finally
                    {
                        // Reset inside the task, so the guard stays set for the whole time the
                        // dialog is open, not just until the task has been queued.
                        showingUpdatesDialog = false;
                    }
                }, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                _log?.Error("checkForUpdates", ex);
            }
        }

        #region NonActiveSmtpAddresses

        /// <summary>
        /// Determines if the current explorer window has any un-activated/inactive user settings by checking the UserSettingsCollection property.
        /// </summary>
        public IList<SmtpAddressBundle> NonActiveSmtpAddresses(
	                                    IList<SmtpAddressBundle> currentOutlookEmailAddresses = null)
	    {
	        var smtpAddresses = new List<SmtpAddressBundle>();
	        try
	        {
	            var outlookEmailAddresses = currentOutlookEmailAddresses.IsNullOrEmpty() 
                    ? COMHelper.GetSmtpAddresses() 
                    : currentOutlookEmailAddresses;

	            if (outlookEmailAddresses != null)
	            {
	                var currentUserSettings = UserSettingsCollection;
	                foreach (var address in outlookEmailAddresses)
	                {
	                    UserSettingsOutlook userSettingsOutlook = null;
	                    // A null address element passes a null SMTP address to the lookup.
	                    userSettingsOutlook = ((currentUserSettings?.GetUserSettings(address?.SmtpAddress, true)));

	                    // An address counts as inactive when no settings are found or IsActive is
	                    // not true, so unknown accounts land here rather than in
	                    // ActiveSmtpAddresses.
	                    if (userSettingsOutlook?.IsActive != true) //if inactive return true.
	                    {
	                        smtpAddresses.Add(address);
	                    }
	                }
	            }
            }
            catch (Exception ex)
            {
                _log?.Error("NonActiveSmtpAddresses", ex);
            }

            return smtpAddresses;
	    }

        /// <summary>
        /// Determines if the current explorer window has any activated  user settings by checking the UserSettingsCollection property.
        /// </summary>
        public IList<SmtpAddressBundle> ActiveSmtpAddresses(
	                                    IList<SmtpAddressBundle> currentOutlookEmailAddresses = null)
	    {
	        var smtpAddresses = new List<SmtpAddressBundle>();
	        try
	        {
	            var outlookEmailAddresses = currentOutlookEmailAddresses.IsNullOrEmpty()
                    ? COMHelper.GetSmtpAddresses()
                    : currentOutlookEmailAddresses;

                if (outlookEmailAddresses != null)
	            {
	                var currentUserSettings = UserSettingsCollection;
	                foreach (var address in outlookEmailAddresses)
	                {
	                    UserSettingsOutlook userSettingsOutlook = null;
	                    userSettingsOutlook = ((currentUserSettings?.GetUserSettings(address?.SmtpAddress, true)));

	                    // Only an explicit true counts, so for the same input this method and
	                    // NonActiveSmtpAddresses split the addresses between them with no overlap.
	                    if (userSettingsOutlook?.IsActive == true) //if active return true.
	                    {
	                        smtpAddresses.Add(address);
	                    }
	                }
	            }
            }
            catch (Exception ex)
            {
                _log?.Error("ActiveSmtpAddresses", ex);
            }

            return smtpAddresses;
	    }

        /// <summary>
        /// Returns a list of Smtp Address Contexts with IsActivated properties set to true or false depending on
        /// Outlook user settings.
        /// </summary>
        /// <returns></returns>
        public List<EmailAddressContext> GetSmtpAddressContexts(IList<SmtpAddressBundle> currentOutlookEmailAddresses = null)
        {
            var addressContexts = new List<EmailAddressContext>();
            try
            {
                var outlookEmailAddresses = currentOutlookEmailAddresses.IsNullOrEmpty()
                    ? COMHelper.GetSmtpAddresses()
                    : currentOutlookEmailAddresses;

                if (outlookEmailAddresses != null)
                {
                    var currentUserSettings = UserSettingsCollection;
                    foreach (var address in outlookEmailAddresses)
                    {
                        var userSettingsOutlook = ((currentUserSettings?.GetUserSettings(address?.SmtpAddress, true)));
                        // Every address yields exactly one context. A null address gives an empty
                        // EmailAddress, and missing settings give IsActivated false.
                        var context = new EmailAddressContext
                        {
                            EmailAddress = address?.SmtpAddress ?? string.Empty,
                            IsActivated = userSettingsOutlook?.IsActive ?? false,
                            SmtpAddressBundle = address
                        };

                            addressContexts.Add(context);
                    }
                }
            }
            catch (Exception ex)
            {
                _log?.Error("GetSmtpAddressContexts", ex);
            }
            return addressContexts;
        }

        #endregion NonActiveSmtpAddresses
    }
}
