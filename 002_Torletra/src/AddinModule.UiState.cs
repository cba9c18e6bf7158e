/*
 * Manages the Outlook add-in's user interface state. Ribbon click handlers open the activation
 * wizard, tutorial, about box, settings, debug log and dashboard, and property-changing handlers
 * supply localized captions, screen tips and images. Outlook events feed shared state: sync events
 * toggle IsSyncing, network events queue a delayed background check that sets IsInternetAvailable,
 * and selection changes re-arm a delay timer. Per-mail state is looked up by EntryID in
 * MailItemStates, and its ribbon flags are set or cleared there. DoErrorReport sorts a failure
 * into a connection message, an out-of-memory message or a report form, and the Refresh*Ui methods
 * invalidate ribbon controls so they are drawn again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using AddinExpress.MSO;
using AddinExpress.OL;

using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Logging;

using log4net;

using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.COMWrappers;
using Torletra.Forms;
using Torletra.Forms.Error;
using Torletra.Forms.Wpf.About;
using Torletra.Forms.Wpf.Activation;
using Torletra.Forms.Wpf.Activation.Wizard;
using Torletra.Json.Outlook;
using Torletra.Properties;

using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.ComponentModel;
using System.Net.Http;
using Torletra.Forms.Wpf;
using System.Net.NetworkInformation;
using Torletra.Forms.LogMonitor;
using Torletra.Forms.Settings;
using System.Reflection;
using MessageBox = System.Windows.Forms.MessageBox;


namespace Torletra
{
    public sealed partial class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Display the Activate Torletra Wizard.
        /// </summary>
        /// <param name="shouldStartAtAuth">
        /// When true, the wizard will start at the view that activates the account (last step of the wizard)
        /// When false, this is the first time the wizard is being run, so let it start at the beginning.
        /// </param>
        /// <param name="emailsToActivate"></param>
        public void DisplayActivationWizard(bool shouldStartAtAuth = false, List<string> emailsToActivate = null )
        {
            // A run counts as a re-activation when PendingUserSettings returns at least one entry.
            // This is decided before the dialog opens, so settings the wizard adds do not change
            // it.
            bool isReActivation = PendingUserSettings().Count > 0;
            ActivationWizardComWrapper wizard = GetBrandedActivateWizard();

            // ShowDialog blocks until the wizard closes, so the tracking below sees the settings
            // as they are after the wizard. Starting at PembertonAuth skips the earlier views;
            // emailsToActivate is passed through unchanged and may be null.
            wizard.ShowDialog( startAt: shouldStartAtAuth ? ActivateWizardStartAt.PembertonAuth : ActivateWizardStartAt.Welcome, ActivationEventType.InitialActivation, isReActivation, emailsToActivate );

            // Only track event when user launches wizard as part of onboarding flow
            // This condition is equivalent to having been displayed from the Torletra ribbon instead of via an email/attachment
            if (!shouldStartAtAuth)
            {
                // The last entry of UserSettingsCollection stands for the result. The closed event
                // is reported as successful only when at least one user settings entry exists, and
                // the settings object sent is null otherwise.
                var userSettings = UserSettingsCollection.LastOrDefault();
                AnalyticsManager.TrackActivationWizardEvent(userSettings, ActivationEventName.ActivateWizardClosed, userSettings != null, ActivationSource.Ribbon);
            }
        }

        private async Task refreshExplorerFormVisibility()
        {
            // Without the forms collection there is no form to compare, so the method only writes
            // an info log entry and returns.
            if (adxOlExplorerFormsCollection != null)
            {
                var form = adxOlExplorerFormsCollection.GetCurrentForm();
                if (form != null)
                {
                    //if the form is visible, but we want it hidden, or the form is hidden but we want it visible.
                    var currentVisibility = form.Visible && form.Active; //first test is not enough
                    var desiredVisibility = OlExplorerFormVisible;
                    // The pane is switched only when the actual and desired states differ. A form
                    // that is visible but not active counts as hidden, so it is activated when
                    // OlExplorerFormVisible is true. Calls with no change skip both the switch and
                    // the two-second wait.
                    if (currentVisibility != desiredVisibility)
                    {
                        if (desiredVisibility)
                        {
                            // Activate brings the add-in form forward, while ActivateStandardPane
                            // in the other branch hands the region back to Outlook's own pane.
                            form.Activate();
                        }
                        else
                        {
                            form.ActivateStandardPane();
                        }

                        // The wait and the message below run only after a switch. The message is
                        // sent two seconds later with the fixed code shown, and the await gives
                        // control back to the caller during the wait.
                        await Task.Delay(2000); //this appears to be the magic delay
                        SendMessage(16385);     //non-specific refresh of the explorer pane UI
                    }
                }
            }
            else
            {
                _log.Info("RefreshExplorerFormVisibility:: adxOlExplorerFormsCollection was null.");
            }
        }

        private string getListOfComAddins()
        {
            // The report stays empty when OutlookApp is null, when there are no add-ins, or when
            // reading the collection fails. This is because report is assigned only after the
            // whole loop has run.
            string report = string.Empty;
            if (OutlookApp != null)
            {
                Microsoft.Office.Core.COMAddIns addIns = null;
                Microsoft.Office.Core.COMAddIn addIn = null;
                StringBuilder reportBuilder = new StringBuilder();
                try
                {
                    addIns = OutlookApp.COMAddIns;
                    if (addIns != null && addIns.Count > 0)
                    {
                        reportBuilder.AppendFormat("\n******************************************** {0} COM ADDINS ********************************************\n", addIns.Count);
                        // COM collections are indexed from 1, so the loop runs from 1 to Count
                        // inclusive; with three add-ins it reads items 1, 2 and 3.
                        for (int i = 1; i <= addIns.Count; i++)
                        {
                            try
                            {
                                // Item takes its index by reference as an object, so the int is
                                // boxed into a local first.
                                object o = i;
                                addIn = addIns.Item(ref o);
                                if (addIn != null)
                                {
                                    reportBuilder.AppendFormat("          Description: {0}\n", addIn.Description);
                                    reportBuilder.AppendFormat("          ProgId: {0}\n", addIn.ProgId);
                                    reportBuilder.AppendFormat("          Connect: {0}\n", addIn.Connect);
                                    reportBuilder.AppendFormat("          Creator: {0}\n", addIn.Creator);
                                    reportBuilder.AppendFormat("          Guid: {0}\n\n", addIn.Guid);
                                }
                            }
                            catch (Exception ex1)
                            {
                                // A failure on one add-in is written into the report with its
                                // index, and the loop goes on to the next one.
                                reportBuilder.AppendFormat("Error COM Addin #{0}\nEx:{1}\n", i, ex1);
                            }
                            finally
                            {
                                // Each add-in is released in its own finally, whether reading it
                                // succeeded or not. The variable is then cleared so a later pass
                                // cannot release the same object again.
                                if (addIn != null)
                                {
                                    COMHelper.ReleaseComObject(addIn);
                                    addIn = null;
                                }
                            }
                        }

                        reportBuilder.AppendLine("******************************************** END COM ADDINS ********************************************");
                        report = reportBuilder.ToString();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
                }
                finally
                {
                    // The collection itself is released last, after every item taken from it has
                    // been released.
                    if (addIns != null)
                    {
                        COMHelper.ReleaseComObject(addIns);
                    }
                }
            }

            return report;
        }

        private void setInternetConnectionState()
        {
            // The check runs on the calling thread and blocks it until it returns; the two check
            // options are combined as flags.
            IsInternetAvailable = InternetConnectionManager.Instance.CheckForInternetConnection(InternetCheckOptions.WWWGOOGLE | InternetCheckOptions.ACM);
        }

        private void hideWrapperAnimations()
        {
            try
            {
                // The lock keeps the wrapper dictionary from changing while its values are
                // enumerated. Any exception is swallowed, which also ends the loop, so wrappers
                // after a failing one keep their animation.
                lock (_wrappedInspectorsOrExplorersSyncRoot)
                {
                    foreach (var inspectorOrExplorerWrapper in _wrappedInspectorsOrExplorers.Values)
                    {
                        inspectorOrExplorerWrapper.HideAnimation();
                    }
                }
            }
            catch { }
        }

        public void DoErrorReport(Exception errorException)
        {
            try
            {
                // Only the outermost exception is tested here. A disposed-object error wrapped
                // inside another exception goes on to be reported.
                if (errorException is ObjectDisposedException) return;

                // Animations on every wrapped inspector or explorer are stopped before any message
                // box or form is shown.
                hideWrapperAnimations();

                // Follows InnerException to the end of the chain. For example, for an exception
                // that wraps a SocketException, innerExceptionOrThis becomes the SocketException.
                Exception innerExceptionOrThis = errorException;
                while (innerExceptionOrThis.InnerException != null)
                {
                    innerExceptionOrThis = innerExceptionOrThis.InnerException;
                }

                SocketException socketEx_Inner = innerExceptionOrThis as SocketException;
                string socketErrorCode = string.Empty;

                if (socketEx_Inner != null)
                {
                    socketErrorCode = Enum.GetName(typeof(SocketError), socketEx_Inner.SocketErrorCode);
                }

                // The innermost exception decides the outcome. A socket error, or anything
                // transientErrorDetection calls transient, shows the connection message followed
                // by that exception's message, and it is only logged at info level, never sent as
                // a report.
                if (socketEx_Inner != null || transientErrorDetection.IsTransient(innerExceptionOrThis))
                {
                    // Show transient message box
                    var message = $"{Resources.unableToConnect_message} {(innerExceptionOrThis ?? socketEx_Inner)?.Message ?? "<null>"}";
                    _log?.Info("DoErrorReport-" + message, string.Empty);
                    MessageBox.Show(COMHelper.GetActiveWindowWrapper(), message, Resources.unableToConnect_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (innerExceptionOrThis is OutOfMemoryException)
                {
                    // Out of memory gets a fixed message with no exception text and no report
                    // form.
                    MessageBox.Show(COMHelper.GetActiveWindowWrapper(),
                    Resources.outOfMemory_message,
                    Resources.outOfMemory_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    //exception report
                    using (ErrorForm form = new ErrorForm())
                    {
                        // Every other error opens the report form, and only an OK result sends the
                        // log. It sends the original outer exception rather than the innermost
                        // one, so the whole chain goes with it.
                        var result = form.ShowDialog();

                        // Check the return value.
                        if (result == DialogResult.OK)
                        {
                            form.SendLog(errorException);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while reporting are logged and not rethrown to the caller.
                _log?.Error(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        /// <summary>
        /// The explorer takes precedence over the inspector. The state is looked up by the mail
        /// item's EntryID. Items without an EntryID, such as unsaved drafts, and unknown IDs both
        /// yield TorletraState.Empty.
        /// </summary>
        private TorletraState getTorletraState(Microsoft.Office.Interop.Outlook.Explorer exp, Microsoft.Office.Interop.Outlook.Inspector ins = null)
        {
            Microsoft.Office.Interop.Outlook.MailItem mailItem = null;

            try
            {
                if (exp != null)
                {
                    mailItem = COMHelper.GetCurrentMailItem(exp);
                }
                else if (ins != null)
                {
                    // The inspector's current item may be some other item type; the cast then
                    // gives null and Empty is returned.
                    mailItem = ins.CurrentItem as Microsoft.Office.Interop.Outlook.MailItem;
                }

                string entryId = mailItem?.EntryID;
                if (!string.IsNullOrEmpty(entryId))
                {
                    if (MailItemStates.TryGetValue(entryId, out TorletraState state))
                    {
                        return state;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while reading the COM item are logged at info level and fall through to
                // returning Empty.
                _log.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
            finally
            {
                // The mail item is released after the EntryID lookup, whichever branch produced it
                // and whether or not a state was found.
                if (mailItem != null)
                    COMHelper.ReleaseComObject(mailItem);
            }

            return TorletraState.Empty;
        }

        /// <summary>
        /// This updates the ribbon button state to either on or off for the current mail item.
        /// This only updates the state for the user configured setting on ContextMenu display.
        /// Whenever the ribbon is refreshed.
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="ins"></param>
        /// <param name="states">The state to alter</param>
        /// <param name="force">true to add the boolean flag state, false to remove.</param>
        private void updateRibbonButtonStates(Microsoft.Office.Interop.Outlook.Explorer exp, Microsoft.Office.Interop.Outlook.Inspector ins, RibbonButtonStates states, bool force = false)
        {
            try
            {
                // The state for the selected or open mail item is fetched, and the flags in states
                // are then turned on or off in its State.
                TorletraState torletraState = getTorletraState(exp, ins);

                if (force)
                {
                    // OR sets every flag in states; for example, State = A with states = B gives
                    // A|B.
                    torletraState.State |= states;
                }
                else
                {
                    // AND with the complement clears only the flags in states; State = A|B with
                    // states = B gives A, and other flags are left as they were.
                    torletraState.State &= ~states;
                }
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, "States: {0} SetFlags: {1}", states, force);
            }
        }

        private void networkChangeNetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                _log.Info($"networkChangeNetworkAddressChanged FIRED");
                // Both network events pass a five-second delay, so the internet check runs five
                // seconds after the change is reported.
                refreshNetworkAndInternetAvailable(TimeSpan.FromSeconds(5));
            }
            catch (Exception ex)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        private void networkChangeNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            try
            {
                _log.Info("networkChangeNetworkAvailabilityChanged FIRED");
                refreshNetworkAndInternetAvailable(TimeSpan.FromSeconds(5));
            }
            catch (Exception ex)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, ex, "IsAvailable: {0}", e.IsAvailable);
            }
        }

        private void refreshNetworkAndInternetAvailable(TimeSpan delayBeforeChecking)
        {
            try
            {
                _log.Info($"refreshNetworkAndInternetAvailable FIRED");
                // The work runs on the thread pool, so the event handler returns at once. The
                // semaphore is taken before the try, so Release runs only for a task that actually
                // acquired it, and a cancel during the delay or the check still releases it in
                // finally. Calls that arrive while a check is running wait their turn, and each
                // one then does its own delay and check.
                Task.Run(async () =>
                {
                    //only able to run 1 internet check at a time. One will always be queued up.  
                    await this.updateInternetAvailableLock.WaitAsync(_cancellationTokenSource.Token);
                    _log.Info($"refreshNetworkAndInternetAvailable TASK ACQUIRED SEMAPHORE");
                    try
                    {
                        //wait..
                        await Task.Delay((int)delayBeforeChecking.TotalMilliseconds, _cancellationTokenSource.Token);

                        //actually do the work
                        _log.Info($"refreshNetworkAndInternetAvailable TASK EXECUTING INTERNET CHECK");
                        // IsInternetAvailable is assigned from the pool thread, not from the
                        // thread that raised the network event.
                        this.IsInternetAvailable = InternetConnectionManager.Instance.CheckForInternetConnection(InternetCheckOptions.WWWGOOGLE | InternetCheckOptions.ACM);

                        //wrap up..
                        _log.Info($"{nameof(refreshNetworkAndInternetAvailable)} TASK INTERNET CHECK RESULT: {this.IsInternetAvailable}");
                    }
                    finally
                    {
                        this.updateInternetAvailableLock.Release();
                        _log.Info($"refreshNetworkAndInternetAvailable TASK RELEASED SEMAPHORE");
                    }

                }, _cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                // Only errors raised while starting the task land here; exceptions or cancellation
                // inside the task end that task without reaching this catch.
                _log.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        private void adxOutlookEventsSyncStart(object sender, object syncObject)
        {
            // IsSyncing is true from sync start and on every progress report, and false after sync
            // end or error. Because progress also sets it, a progress event that follows an end or
            // error marks syncing again.
            IsSyncing = true;
        }

        private void adxOutlookEventsSyncEnd(object sender, object syncObject)
        {
            IsSyncing = false;
            Debug.WriteLine(MethodBase.GetCurrentMethod().Name);
        }

        private void adxOutlookEventsSyncError(object sender, object syncObject, int code, string description)
        {
            IsSyncing = false;
        }

        private void adxOutlookEventsSyncProgress(object sender, object syncObject, ADXOlSyncState state, string description, int value, int max)
        {
            IsSyncing = true;
        }

        private void adxOutlookEventsExplorerSelectionChange(object sender, object explorer)
        {
            try
            {
                explorerSelectionChangeStopWatch.Restart();
                // Each selection change resets the timer's due time and gives it a period of -1,
                // so the callback runs once after the selection has been still for the delay. With
                // no settings object or no configured value the delay is 1000 ms. For example,
                // five changes 200 ms apart fire the callback once, about 1000 ms after the last
                // change.
                selectionChangeDelayTimer?.Change(OptionsManager.CustomUISettings?.ExplorerSelectionChangedEventDelay ?? 1000, -1);
            }
            catch(Exception ex)
            {
                _log.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
            finally
            {
                // The stopwatch measures only the time spent re-arming the timer in this handler,
                // not the work the timer later triggers.
                explorerSelectionChangeStopWatch.Stop();
                Debug.WriteLine($"ExplorerSelectionChange {explorerSelectionChangeStopWatch.Elapsed.TotalMilliseconds}ms");
            }
        }

        internal void RefreshInspectorReadUi()
        {
            Debug.WriteLine("RefreshInspectorReadUI");
            // Invalidate marks the tab so its values are queried again the next time Outlook draws
            // it.
            adxInspectorReadTab.Invalidate();
        }
        internal void RefreshExplorerReadUi()
        {
            Debug.WriteLine("RefreshExplorerReadUI");
            adxExplorerReadTab.Invalidate();
        }
        internal void RefreshInspectorComposeUi()
        {
            Debug.WriteLine("RefreshInspectorComposeUI");
            adxInspectorComposeTab.Invalidate();
        }
        internal void RefreshExplorerComposeUi()
        {
            Debug.WriteLine("RefreshExplorerComposeUI");
            // The explorer compose refresh targets the inline response tab, which is used for
            // replies written inside the explorer rather than in a separate inspector.
            adxExplorerInlineResponseTab.Invalidate();
        }

        internal void RefreshExplorerUi()
        {
            Debug.WriteLine("RefreshExplorerUI");
            
            //The below can be null depending upon Beaker.
            // refresh main UI, this syncs the main ribbon with the current secure button state.
            adxExplorerTorletraTab?.Invalidate();
            // Each control is optional and skipped with ?. when absent, so one missing control
            // does not stop the rest from being refreshed.
            adxExplorerTorletraGroupSettings?.Invalidate();
            adxAuthorizeAccounts?.Invalidate();
            adxTutorial?.Invalidate();
            adxAbout?.Invalidate();
            adxDashboardButton?.Invalidate();
            adxOptions?.Invalidate();
            adxDebugLog?.Invalidate();

            // sync new ribbon with current form, redraws the form ribbon.
            ForceExplorerRibbonRefresh();
            
            // After the ribbon work, the encrypted search form is also brought up to date whenever
            // it is open.
            refreshEncryptedSearch();
        }

        private void refreshEncryptedSearch()
        {
            // The forms manager item is matched by comparing FormClassName with the full type name
            // of ExplorerSearchForm. SingleOrDefault gives null when none match and throws when
            // more than one does; that exception is caught and logged below.
            try
            {
                //anytime the explorer fires(selection change) if the seach tab exists off of the ribbon- it should refresh the search state.
                var searchForm = adxOlFormsManager.Items.Cast<AddinExpress.OL.ADXOlFormsCollectionItem>().SingleOrDefault(x => x.FormClassName == typeof(ExplorerSearchForm).ToString());
                if (searchForm?.FormInstanceCount > 0)
                {
                    // Only the first instance, at index 0, is refreshed, even when
                    // FormInstanceCount is higher.
                    if (searchForm?.FormInstances(0) is ExplorerSearchForm searchFormInstance)
                    {
                        searchFormInstance?.RefreshLanguage();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Error("refreshEncryptedSearch", ex);
            }
        }

        private void adxReplyButton_OnAction(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed, AddinExpress.MSO.ADXCancelEventArgs e)
        {
            // Only records Reply as NextComposeType; the click event arguments are left untouched,
            // so the button's own action is not cancelled.
            NextComposeType = ComposeType.Reply;
        }

        private void adxReplyAllButton_OnAction(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed, AddinExpress.MSO.ADXCancelEventArgs e)
        {
            // Same as the reply button, recording Replyall.
            NextComposeType = ComposeType.Replyall;
        }

        private void adxForwardButton_OnAction(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed, AddinExpress.MSO.ADXCancelEventArgs e)
        {
            // Same as the reply button, recording Forward.
            NextComposeType = ComposeType.Forward;
        }

        private void adxNewItemButton_OnAction(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed, AddinExpress.MSO.ADXCancelEventArgs e)
        {
            // Same as the reply button, recording New.
            NextComposeType = ComposeType.New;
        }

        /// <summary>
        /// Display the Torletra Authorize Accounts dialog form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxAuthorizeAccounts_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                // Same flow as DisplayActivationWizard started at Welcome, but with no emails to
                // activate. The closed event is tagged with ActivationSource.ActivationPane
                // instead of Ribbon.
                ActivationWizardComWrapper activationWizard = GetBrandedActivateWizard();

                bool isReActivation = PendingUserSettings().Count > 0;
                activationWizard.ShowDialog(ActivateWizardStartAt.Welcome, ActivationEventType.InitialActivation, isReActivation);

                var userSettings = UserSettingsCollection.LastOrDefault();
                AnalyticsManager.TrackActivationWizardEvent(userSettings,
                    ActivationEventName.ActivateWizardClosed, userSettings != null,
                    ActivationSource.ActivationPane);
            }
            catch (Exception ex)
            {
                _log?.Info(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxAuthorizeAccountsPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {

            // The image is replaced only when the image manager returns one; on null or on an
            // error the current image stays.
            if (e.PropertyType == ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.AuthorizeAccounts,
                                                                              RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info("adxAuthorizeAccountsPropertyChangingGlyph", ex, string.Empty);
                }
            }

            // Both helpers run on every property change, and each checks PropertyType itself, so a
            // single event sets at most one of the caption and the screen tip.
            handleAdxButtonCaption(e, sender, nameof(Resources.AuthorizeAccountsCaption));
            handleAdxButtonScreenTip(e, sender, nameof(Resources.AuthorizeAccountsScreenTip));
        }

        /// <summary>
        /// Display the Torletra Tutorial browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxTutorialBtn_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                ActivationWizardComWrapper activationWizard = GetBrandedActivateWizard();
                // A tutorial run is never a re-activation and is recorded as a secondary
                // activation; no closed event is tracked afterwards.
                const bool isReActivation = false;
                activationWizard.ShowDialog(ActivateWizardStartAt.Tutorial, ActivationEventType.SecondaryActivation, isReActivation);
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxTutorialPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    // Same pattern as the other image handlers: only a non-null image replaces the
                    // current one, and errors are logged at info level.
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.Tutorials,
                        RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name + "Glyph", ex, string.Empty);
                }
            }
            // The caption is read from the resource property directly instead of through
            // handleAdxButtonCaption, so UiCultureManager.CurrentCulture is not passed for this
            // button.
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Caption)
            {
                ADXRibbonButton buttonTutorial = sender as ADXRibbonButton;
                if (buttonTutorial != null)
                {
                    buttonTutorial.Caption = Resources.TutorialCaption;
                }
            }
        }

        /// <summary>
        /// Display the Torletra About Torletra Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxAboutBtn_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            try
            {
                AboutTorletra about = new AboutTorletra();
                // The ribbon context becomes the owner window when it is an IOLEWindow; otherwise
                // null is passed as the owner.
                about.ShowDialog(control.Context as IOLEWindow);
            }
            catch (Exception ex)
            {
                _log.Error(MethodBase.GetCurrentMethod().Name, ex, string.Empty);
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxAboutPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.AboutTorletra,
                        RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name + " Glyph", ex, string.Empty);
                }
            }
            handleAdxButtonCaption(e, sender, nameof(Resources.AboutCaption));
        }

        private void handleAdxButtonCaption(ADXRibbonPropertyChangingEventArgs e, object sender, string nameOfResourceProperty)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.Caption)
            {
                GetWrapper(e.Context);
                ADXRibbonButton buttonCurrentChangingEvent = sender as ADXRibbonButton;

                if (buttonCurrentChangingEvent != null)
                {
                    // The key is the name of the resource property, so
                    // nameof(Resources.AboutCaption) looks up "AboutCaption" in
                    // UiCultureManager.CurrentCulture. ResourceManager falls back to neutral
                    // resources, and an unknown key gives a null caption.
                    buttonCurrentChangingEvent.Caption = Resources.ResourceManager.GetString(nameOfResourceProperty, UiCultureManager.CurrentCulture);
                }
            }
        }

        private void handleAdxButtonScreenTip(ADXRibbonPropertyChangingEventArgs e, object sender, string nameOfResourceProperty)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.ScreenTip)
            {
                GetWrapper(e.Context);
                ADXRibbonButton buttonCurrentChangingEvent = sender as ADXRibbonButton;

                if (buttonCurrentChangingEvent != null)
                {
                    // Same lookup as the caption helper, writing the screen tip instead.
                    buttonCurrentChangingEvent.ScreenTip = Resources.ResourceManager.GetString(nameOfResourceProperty, UiCultureManager.CurrentCulture);
                }
            }
        }

        private void handleAdxButtonSuperTip(ADXRibbonPropertyChangingEventArgs e, object sender, string nameOfResourceProperty)
        {
            if (e.PropertyType == ADXRibbonControlPropertyType.SuperTip)
            {
                GetWrapper(e.Context);
                ADXRibbonButton buttonCurrentChangingEvent = sender as ADXRibbonButton;

                if (buttonCurrentChangingEvent != null)
                {
                    // Same lookup as the caption helper, writing the super tip; it reacts only to
                    // SuperTip property changes.
                    buttonCurrentChangingEvent.SuperTip = Resources.ResourceManager.GetString(nameOfResourceProperty, UiCultureManager.CurrentCulture);
                }
            }
        }

        public object GetWrapper(object inspectorOrExplorer)
        {
            // Null, and any object that is neither an Inspector nor an Explorer, gives null. The
            // inspector test comes first, and both lookups pass true as their second argument.
            if (inspectorOrExplorer == null)
                return null;

            if (inspectorOrExplorer is Microsoft.Office.Interop.Outlook.Inspector)
                return GetInspectorWrapper(inspectorOrExplorer, true);

            if (inspectorOrExplorer is Microsoft.Office.Interop.Outlook.Explorer)
                return GetExplorerWrapper(inspectorOrExplorer, true);

            return null;
        }

        /// <summary>
        /// Show debug message form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxDebugLogBtn_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // Without a monitor form, the click only logs an error.
            if (_logMonitorForm == null)
            {
                _log.Error(nameof(adxDebugLogBtn_OnClick), $"{nameof(_logMonitorForm)} is null.");
            }
            else
            {
                // The form is shown with the active window as owner only while hidden. Bringing it
                // to the front and activating it run on every click, so clicking again while it is
                // open just focuses it.
                if (!_logMonitorForm.Visible)
                {
                    _logMonitorForm.Show(COMHelper.GetActiveWindowWrapper());
                }

                _logMonitorForm.BringToFront();
                _logMonitorForm.Activate();
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxDebugLogPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.DebugLog,
                        RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name + "Glyph", ex, string.Empty);
                }
            }
            handleAdxButtonCaption(e, sender, nameof(Resources.DebugLogCaption));
        }

        /// <summary>
        /// Show dashboard form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxDashboardLogBtn_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // A Win32Exception with the single error code tested below shows its message. A
            // Win32Exception with any other code is caught and nothing is shown, and any other
            // exception shows its message.
            try
            {
                // The address is built by plain string concatenation, so WwwUri must end with its
                // path separator for this to reach the dashboard page; Process.Start hands it to
                // the system to open.
                Process.Start(TorletraServiceUris.WwwUri + "dashboard");
            }
            catch (Win32Exception ex)
            {
                // Check if the reason of the exception is the invalid URI.
                if (ex.ErrorCode == -2147467259)
                {
                    // Show the error with the original exception message.
                    System.Windows.Forms.MessageBox.Show(
                        ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Show the error with the original exception message.
                System.Windows.Forms.MessageBox.Show(
                    ex.Message);
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxDashboardButtonPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    // Uses the Dashboard image at medium size; when none comes back, the current
                    // image stays.
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.Dashboard,
                                                                              RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name + "Glyph", ex, string.Empty);
                }
            }
            handleAdxButtonCaption(e, sender, nameof(Resources.DashboardCaption));
        }

        /// <summary>
        /// Handle actions when Settings button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void adxSettings_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            // The using block disposes the settings form once its modal dialog closes.
            using (SettingsForm settingsForm = new SettingsForm())
            {

                //Not passing in the activation IDs for personal/business:
                //this currently only loads the .json files and additional activation ID config files from business will be overwritten.
                settingsForm.SetEmailAddressContexts(GetSmtpAddressContexts(null));
                // The email contexts are set before ShowDialog so the form has them when it opens;
                // ShowDialog blocks until the user closes it.
                settingsForm.ShowDialog(COMHelper.GetActiveWindowWrapper());
            }
        }

        /// <summary>
        /// Provides AddIn menu item values dynamically
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adxOptionsPropertyChanging(object sender, ADXRibbonPropertyChangingEventArgs e)
        {
            if (e.PropertyType == AddinExpress.MSO.ADXRibbonControlPropertyType.Image)
            {
                try
                {
                    // The options button shows the Version image, while its caption comes from
                    // OptionsCaption.
                    System.Drawing.Image image = ImageManager.GetTorletraImage(TorletraImageNames.Version,
                                                                              RibbonImageSize.Medium);

                    if (image != null)
                        e.Value = image;
                }
                catch (Exception ex)
                {
                    _log?.Info(MethodBase.GetCurrentMethod().Name + "Glyph", ex, string.Empty);
                }
            }
            handleAdxButtonCaption(e, sender, nameof(Resources.OptionsCaption));
        }
    }
}
