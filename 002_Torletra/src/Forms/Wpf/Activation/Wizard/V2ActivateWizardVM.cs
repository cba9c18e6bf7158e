/*
 * Runs an activation wizard whose steps are the tabs of a TabControl, each tab's content
 * implementing a step interface. Navigation finds the tab whose content is an instance of the
 * wanted interface and selects it, so tab order matters only to the fallback in HandleNextButton.
 * ShowDialog prepares shared state (the analytics default user, the account list shared between
 * account-select and success/fail steps), picks the starting step and shows the window without
 * waiting for it to close. HandleNextButton chooses the next step from the current tab's content
 * type and the accounts' activation state. GoToStep passes data between step view models, selects
 * the tab and calls OnStepActivated with one shared cancellation token, which OnCloseWindow
 * cancels.
 */
using GoogleCustom.Apis.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Forms.Wpf.Activation.EmailAuth;
using Torletra.Forms.Wpf.Activation.Federated;
using Torletra.Forms.Wpf.Activation.SuccessOrFail;
using Torletra.Forms.Wpf.Activation.Tutorial;
using Torletra.Forms.Wpf.Activation.Welcome;

namespace Torletra.Forms.Wpf.Activation.Wizard
{
    public class V2ActivateWizardVM : IActivateWizardVM
    {
        /// <summary>
        /// Navigation targets only: GoToStep maps each value to a step interface, so these numbers
        /// are never used as tab indexes.
        /// </summary>
        public enum WizardStep
        {
            Welcome = 0,
            AccountSelect = 1,
            AuthProviderSelect = 2,
            FederatedAuth = 3,
            EmailAuth = 4,
            SuccessOrFail = 5,
            Tour1 = 6,
            Tour2 = 7,
            Tour3 = 8
        }

        public ObservableCollection<AccountActivationListItem> EmailAddressContexts { get; set; }

        /// <summary>
        /// True for an empty list too, so a wizard with zero accounts goes straight to
        /// SuccessOrFail in ShowDialog; it reads the list that ShowDialog assigns, so it needs
        /// ShowDialog to have run first.
        /// </summary>
        public bool AllAccountsActivated
        {
            get
            {
                return (!EmailAddressContexts.Any() || EmailAddressContexts.All(c => c.IsActivated));
            }
        }

        private readonly ILogger _log = ApplicationContext.Logger.ForType<V2ActivateWizardVM>();
        /// <summary>
        /// The token reaches OnStepActivated of every step and RequestAuthEmails; once
        /// OnCloseWindow cancels it, the source is never replaced, so it stays cancelled.
        /// </summary>
        public readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        private ActivationEventType _activationEventType;
        private bool _bResumePreviousAuthorizations = false;
        private readonly Window _window;

        private readonly TabControl tabControl;

        public V2ActivateWizardVM(Window window, TabControl tabControl)
        {
            _window = window;
            this.tabControl = tabControl;
            // Selects the first tab without calling OnStepActivated; a start at Welcome relies on
            // this selection.
            tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns true once Show succeeds, which does not wait for the window to close, and false
        /// only if Show throws.
        /// </summary>
        public virtual bool? ShowDialog(ActivateWizardStartAt category,
            ActivationEventType activationEventType, bool bResumePreviousAuthorizations = false,
            List<string> emailsToActivate = null, bool isEmbeddedMode = false)
        {
            _window.BorderBrush = new SolidColorBrush(Colors.Black);
            _activationEventType = activationEventType;
            _bResumePreviousAuthorizations = bResumePreviousAuthorizations;
            _window.Title = Branding.BrandedResourceManager.GetString("WizardTitle");

            if (string.IsNullOrEmpty(AnalyticsManager.DefaultUser?.UserId))
            {
                var settings = new Json.Outlook.UserSettingsOutlook();
                // With no SMTP addresses the user id is left null.
                settings.UserSettingsBundle.AppIdBundle.UserId = COMHelper.GetSmtpAddresses()?.LastOrDefault()?.SmtpAddress;
                AnalyticsManager.DefaultUser = settings;
            }
            var accountSelectStepVM = GetStepInstance<IAccountSelectStep>().ViewModel;
            // The value of the chained assignment is the account-select list, so this view model
            // refers to that same collection and sees the removals made in HandleNextButton.
            EmailAddressContexts = GetStepInstance<ISuccessOrFailStep>().ViewModel.EmailAddressContexts = accountSelectStepVM.EmailAddressContexts;
            accountSelectStepVM.LoadEmailAccounts(emailsToActivate);

            // Welcome and unknown values keep the first tab; ContextualAuthorization skips Welcome
            // only in embedded mode, otherwise it stays on Welcome with the contextual flag set.
            switch (category)
            {
                case ActivateWizardStartAt.Welcome:
                    break;
                case ActivateWizardStartAt.ContextualAuthorization:
                    if (isEmbeddedMode)
                    {
                        GoToStep(WizardStep.AuthProviderSelect);
                    }
                    else
                    {
                        var welcomeStepVM = GetStepInstance<IWelcomeStep>().ViewModel;
                        welcomeStepVM.IsContextualActivationMode = true;
                    }
                    break;
                case ActivateWizardStartAt.AuthProviderSelect:
                    GoToStep(WizardStep.AuthProviderSelect);
                    break;
                case ActivateWizardStartAt.Tutorial:
                    _window.Title = Torletra.Properties.Resources.ResourceManager.GetString("TutorialCaption");
                    GoToStep(WizardStep.Tour1);
                    break;
                default:
                    break;
            }

            // Overrides the start step when nothing is left to activate; for example, with two
            // activated accounts and a start at AuthProviderSelect, that step is activated first
            // and then SuccessOrFail replaces it. The tutorial is exempt.
            if (AllAccountsActivated && category != ActivateWizardStartAt.Tutorial)
            {
                GoToStep(WizardStep.SuccessOrFail);
            }
            
            try
            {
                _window.Show();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                return false;
            }


        }
        /// <summary>
        /// T must match some tab's content; the found index is always of content that is a T, so
        /// the cast holds.
        /// </summary>
        public T GetStepInstance<T>()
        {
            var index = ResolveTabContentStepIndex(typeof(T));
            return (T)((tabControl.Items[index] as TabItem).Content);
        }
        /// <summary>
        /// Uses the control's declared Width and Height plus the extras, not its rendered size.
        /// </summary>
        public void ResizeWizard(ContentControl control, int extraWizardHeight = 0, int extraWizardWidth = 0)
        {
            _window.Width = control.Width + extraWizardWidth;
            _window.Height = control.Height + extraWizardHeight;
        }
        /// <summary>
        /// Cancels first so step work using the token stops before the exclusion list is cleared
        /// and saved and the window closes.
        /// </summary>
        public void OnCloseWindow(object sender, EventArgs e)
        {
            cancelTokenSource.Cancel();
            OptionsManager.UpdateSettings?.EmailAddressesExcludedFromAuthorization?.Clear();
            OptionsManager.SaveOptionsToRegistry();
            _window.Close();
        }
        
        public void HandleAuthTimeout(int nonControlHeights, int nonControlWidths)
        {
            ResizeWizard((ContentControl)tabControl.SelectedContent, nonControlHeights, nonControlWidths);
            // A null CurrentlyActivating gives a null email, and the third tracking argument
            // records whether settings were found.
            var emailAddress = this.GetStepInstance<TorletraV2EmailAuthStep>().ViewModel.CurrentlyActivating?.Email;
            var userSettings = AddinModule.UserSettingsCollection.GetUserSettings(emailAddress, true);
            AnalyticsManager.TrackActivationWizardEvent(userSettings, ActivationEventName.ActivateAccountAuthFailed, userSettings != null);
        }

        /// <summary>
        /// Linear scan returning the first match; IsInstanceOfType lets an interface type match any
        /// content implementing it, and -1 means no tab matched.
        /// </summary>
        public int ResolveTabContentStepIndex(Type stepType)
        {
            for (int i = 0; i < tabControl.Items.Count; i++)
            {
                var tabControlContent = ((TabItem)tabControl.Items[i]).Content;
                if (stepType.IsInstanceOfType(tabControlContent)) return i;
            }

            return -1; // Step not found
        }

        public void GoToStep(WizardStep step, bool fromFailure = false)
        {
            switch (step)
            {
                case WizardStep.Welcome:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IWelcomeStep));
                    break;
                case WizardStep.AccountSelect:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IAccountSelectStep));
                    break;
                case WizardStep.AuthProviderSelect:
                    // First account that is selected but not yet activated, or null when none
                    // remains; the provider step receives it as is.
                    var emailContextToActivate = GetStepInstance<IAccountSelectStep>().ViewModel.EmailAddressContexts
                        .FirstOrDefault(e => e.IsSelected && !e.IsActivated);
                    var authProviderSelectStepVm = GetStepInstance<IAuthProviderSelectStep>().ViewModel;
                    authProviderSelectStepVm.EmailContextToActivate = emailContextToActivate;
                    authProviderSelectStepVm.FetchAndPopulateIsSamlProperty();
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IAuthProviderSelectStep));
                    break;
                case WizardStep.FederatedAuth:
                    var providerSelectStepVm = GetStepInstance<IAuthProviderSelectStep>();
                    var federatedAuthStepVm = GetStepInstance<IFederatedAuthStep>();
                    federatedAuthStepVm.ViewModel.EmailContextToActivate = providerSelectStepVm.ViewModel
                        .EmailContextToActivate;
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IFederatedAuthStep));
                    break;
                case WizardStep.EmailAuth:
                    GetStepInstance<IEmailAuthStep>().ViewModel.RequestAuthEmails(_activationEventType, cancelTokenSource.Token, _bResumePreviousAuthorizations);
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IEmailAuthStep));
                    break;
                case WizardStep.SuccessOrFail:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(ISuccessOrFailStep));
                    // A failure path skips this resize because HandleFailure resizes after
                    // GoToStep returns, with the same extras.
                    if (!fromFailure)
                    {
                        ResizeWizard((ContentControl)tabControl.SelectedContent, extraWizardHeight: 40, extraWizardWidth: 12);
                    }
                    break;
                case WizardStep.Tour1:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IActivationTour1));
                    AnalyticsManager.TrackActivationWizardEvent(null, ActivationEventName.ActivateWizardTutorialStarted, null);
                    break;
                case WizardStep.Tour2:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IActivationTour2));
                    break;
                case WizardStep.Tour3:
                    tabControl.SelectedIndex = ResolveTabContentStepIndex(typeof(IActivationTour3));
                    break;
            }

            ((IActivateWizardStep)tabControl.SelectedContent).OnStepActivated(cancelTokenSource.Token);
        }

        public void HandleNextButton(int nonControlHeight = 0, int nonControlWidth = 0)
        {
            // Dispatch is by the content's type, checked in this order, so content implementing
            // several step interfaces takes the first matching branch.
            var step = tabControl.SelectedContent;
            if (step is IWelcomeStep)
            {
                GoToStep(WizardStep.AccountSelect);
            }
            else if (step is IAccountSelectStep)
            {
                try
                {
                    var activationAmount = ((IAccountSelectStep)step).ViewModel.SelectedAccounts;
                    AnalyticsManager.TrackActivationWizardEvent(null, ActivationEventName.ActivateWizardStarted, null, null, activationAmount);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
                var emailAddressContexts = ((IAccountSelectStep)step).ViewModel.EmailAddressContexts;
                // Remove phantom selections
                var unSelectedAccounts = emailAddressContexts.Where(c => !c.IsSelected).ToList();
                // The ToList snapshot lets items be removed without changing the collection while
                // it is enumerated.
                if (unSelectedAccounts.Count > 0)
                {
                    foreach (var account in unSelectedAccounts)
                        emailAddressContexts.Remove(account);
                }
                GoToStep(WizardStep.AuthProviderSelect);
            }
            else if (step is IAuthProviderSelectStep)
            {
                AccountActivationListItem emailContextToActivate = ((IAuthProviderSelectStep)step).ViewModel.EmailContextToActivate;
                // Only the Email provider goes to EmailAuth; every other provider value goes to
                // federated auth.
                if (emailContextToActivate.AuthProvider == AuthProviderType.Email)
                {
                    GetStepInstance<IEmailAuthStep>().ViewModel.EmailContextToActivate = emailContextToActivate;
                    GoToStep(WizardStep.EmailAuth);
                }
                else
                {
                    GetStepInstance<IFederatedAuthStep>().ViewModel.EmailContextToActivate = emailContextToActivate;
                    GoToStep(WizardStep.FederatedAuth);
                }
            }
            else if (step is IFederatedAuthStep || step is IEmailAuthStep)
            {
                var emailAddressContexts = GetStepInstance<IAccountSelectStep>().ViewModel.EmailAddressContexts;
                bool anyConnectionIssues = emailAddressContexts.Any(c => c.ActivationAttemptFailed);
                var isTryingToActivateNewEmails = emailAddressContexts.FirstOrDefault(e => e.IsSelected && !e.IsActivated) != null;
                // Any failed attempt ends at SuccessOrFail; otherwise another selected,
                // unactivated account loops back to provider selection, and none left ends at
                // SuccessOrFail. For example, accounts A activated and B selected but not
                // activated, no failures: AuthProviderSelect for B.
                WizardStep wizardStep = anyConnectionIssues || !isTryingToActivateNewEmails ?
                    WizardStep.SuccessOrFail : WizardStep.AuthProviderSelect;
                GoToStep(wizardStep);
            }
            else if (step is ISuccessOrFailStep)
            {
                try
                {
                    var emailAddressContexts = ((ISuccessOrFailStep)step).ViewModel.EmailAddressContexts;
                    // Selected accounts still not activated send the user back to provider
                    // selection; otherwise the tutorial starts.
                    WizardStep wizardStep = emailAddressContexts.Any(c => !c.IsActivated && c.IsSelected) ?
                        WizardStep.AuthProviderSelect : WizardStep.Tour1;
                    GoToStep(wizardStep);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
            else if (step is IActivationTour1)
            {
                GoToStep(WizardStep.Tour2);
            }
            else if (step is IActivationTour2)
            {
                GoToStep(WizardStep.Tour3);
            }
            else
            {
                // Net effect is one tab forward by index, followed by a resize; unlike GoToStep,
                // OnStepActivated is not called here.
                tabControl.SelectedIndex = ++tabControl.SelectedIndex;
                var selectedTabContent = (ContentControl)tabControl.SelectedContent;
                ResizeWizard(selectedTabContent, nonControlHeight, nonControlWidth);
            }
        }

        public void HandleFailure(object sender, EventArgs e)
        {
            // Logs only for StepCompletedEventArgs with HasError; any other arguments still lead
            // to SuccessOrFail.
            if ((e as StepCompletedEventArgs)?.HasError ?? false)
            {
                _log.Error("HandleFailure", (e as StepCompletedEventArgs).ErrorReason);
            }
            GoToStep(WizardStep.SuccessOrFail, fromFailure: true);
            ResizeWizard((ContentControl)tabControl.SelectedContent, extraWizardHeight: 40, extraWizardWidth: 12);
        }

        public void HandleSuccess(object sender, EventArgs e)
        {
            // A completed step is handled as a Next press with zero extra height and width.
            HandleNextButton();
        }
    }
}
