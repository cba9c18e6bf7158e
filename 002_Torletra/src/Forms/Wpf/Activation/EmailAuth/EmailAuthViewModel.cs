/*
 * Runs e-mail activation for one address on a pool thread. RequestAuthEmails first adds a pending
 * row. Unless it is resuming a stored app id, it registers a new one and saves it. It then polls
 * the account service until an active bundle comes back or the ten-minute limit runs out. On
 * success, activated saves the bundle and the step is told to move on. A timeout or an error marks
 * the account failed and raises the step's timeout or failure event. Step events go through the
 * dispatcher, and settings refreshes are posted to the add-in's UI context.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GoogleCustom.Apis.Logging;
using QuareNex.v2.Data;
using Torletra.Analytics.Model;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Services.AccountService;

namespace Torletra.Forms.Wpf.Activation.EmailAuth
{
    /// <summary>
    /// Activation by e-mail: a new app id is registered for the address, the service mails its
    /// activation link, and the step waits until the app id turns active.
    /// </summary>
    public class EmailAuthViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// This is the total polling time. With the default 5000 ms interval, that gives 120
        /// checks.
        /// </summary>
        private static readonly TimeSpan WaitForActivation = TimeSpan.FromMinutes(10);
        private readonly ILogger _log = ApplicationContext.Logger.ForType<EmailAuthViewModel>();
        private readonly IEmailAuthStep step;
        private readonly Dispatcher dispatcher;
        private string store;
        private bool isDelayedMode;

        public EmailAuthViewModel(IEmailAuthStep step, Dispatcher dispatcher)
        {
            this.step = step;
            this.dispatcher = dispatcher;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The address the activation e-mail goes to.</summary>
        public string Store
        {
            get => store;
            set { store = value; OnPropertyChanged(); }
        }

        /// <summary>Set when the e-mail was sent earlier and the step only waits for its link.</summary>
        public bool IsDelayedMode
        {
            get => isDelayedMode;
            set { isDelayedMode = value; OnPropertyChanged(); }
        }

        public AccountActivationListItem EmailContextToActivate { get; set; }

        public ObservableCollection<AuthorizingEmail> AuthorizingEmails { get; } = new ObservableCollection<AuthorizingEmail>();

        public AuthorizingEmail CurrentlyActivating { get; private set; }

        /// <summary>
        /// EmailContextToActivate must be set before this call. The address is read and the row is
        /// added on the calling thread, before the work moves off it, as WPF needs for a bound
        /// ObservableCollection. When resuming, a stored app id is reused and no new e-mail is
        /// requested.
        /// </summary>
        public void RequestAuthEmails(ActivationEventType activationEventType, CancellationToken cancelToken, bool bResumePreviousAuthorizations)
        {
            var email = EmailContextToActivate?.EmailAddress;
            Store = email;
            IsDelayedMode = bResumePreviousAuthorizations;
            CurrentlyActivating = new AuthorizingEmail(OnPropertyChanged) { Email = email, AuthorizingState = AuthorizingState.Pending, IsCurrentlyActivating = true };
            AuthorizingEmails.Add(CurrentlyActivating);

            // If cancelToken is already cancelled, the body never runs. A cancel during the wait
            // comes out of Task.Delay as an OperationCanceledException and ends the work without
            // raising any step event.
            Task.Run(async () =>
            {
                try
                {
                    // An address with no stored settings gets a new settings object, with the
                    // address as its user id.
                    var user = AddinModule.UserSettingsCollection.GetUserSettings(email, true) ??
                               new UserSettingsOutlook { UserSettingsBundle = { AppIdBundle = { UserId = email } } };
                    // A new app id is requested when not resuming, and also when resuming finds no
                    // stored app id to wait on.
                    if (!IsDelayedMode || string.IsNullOrEmpty(user.UserSettingsBundle.AppIdBundle.AppId))
                    {
                        user.UserSettingsBundle.AppIdBundle = await new AccountService().RequestEmailAuthorizationAsync(email).ConfigureAwait(false);
                        // Kept, not yet active, with its activation link: a later Authorize Accounts
                        // finds it (PendingUserSettings) and resumes this app id.
                        new UpdateUserSettingsSingle { Msg = { SenderUserSetting = user } }.Execute();
                        // The refresh is posted to the add-in's UI context rather than run on this
                        // pool thread.
                        AddinModule.CurrentInstance.UiContext.Post(o => AddinModule.CurrentInstance.RefreshUserSettings(null), null);
                    }

                    // A null bundle means the time limit ran out before the app id turned active.
                    var bundle = await waitForActivation(user, cancelToken).ConfigureAwait(false);
                    if (bundle == null)
                    {
                        EmailContextToActivate.ActivationAttemptFailed = true;
                        dispatcher.BeginInvoke(new Action(step.RaiseOnTimeOut));
                        return;
                    }

                    activated(user, bundle);
                    dispatcher.BeginInvoke(new Action(() => step.RaiseOnNext(this, EventArgs.Empty)));
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    // Any error other than cancellation is logged, marks the account failed and
                    // raises the step's failure event on the dispatcher.
                    _log.Error(nameof(RequestAuthEmails), e);
                    EmailContextToActivate.ActivationAttemptFailed = true;
                    dispatcher.BeginInvoke(new Action(step.RaiseOnFailure));
                }
            }, cancelToken);
        }

        /// <summary>
        /// The loop checks first and sleeps after, so an app id that is already active returns at
        /// once. Only the delay honours the token; a GetActiveBundleAsync call already in progress
        /// runs to its end.
        /// </summary>
        private static async Task<UserSettingsBundle> waitForActivation(UserSettingsOutlook user, CancellationToken cancelToken)
        {
            // ActivationSearchFrequency is read as milliseconds. When the UI settings are missing,
            // the interval falls back to 5000.
            var interval = TimeSpan.FromMilliseconds(OptionsManager.CustomUISettings?.ActivationSearchFrequency ?? 5000);
            var accounts = new AccountService(user);
            // Example: with a 5 s interval, checks run at 0, 5, …, 595 s. After the last check,
            // waited reaches 600 s, the loop ends and null is returned.
            for (var waited = TimeSpan.Zero; waited < WaitForActivation; waited += interval)
            {
                var bundle = await accounts.GetActiveBundleAsync().ConfigureAwait(false);
                if (bundle != null)
                    return bundle;
                await Task.Delay(interval, cancelToken).ConfigureAwait(false);
            }
            return null;
        }

        /// <summary>As the federated step does: the account takes the active bundle, registers its key and is saved.</summary>
        private void activated(UserSettingsOutlook user, UserSettingsBundle bundle)
        {
            user.UserSettingsBundle = bundle;
            // Earlier bundles are dropped once the active one is taken.
            user.PreviousUserSettingsBundles?.Clear();
            new AccountService(user).GenPublicKeyAndRegisterThreadSafe(user).GetAwaiter().GetResult();
            var update = new UpdateUserSettingsSingle();
            update.Msg.SenderUserSetting = user;
            update.Execute();

            // The row turns activated, and any earlier failure mark is cleared, only after the
            // settings are saved.
            CurrentlyActivating.AuthorizingState = AuthorizingState.Activated;
            CurrentlyActivating.IsCurrentlyActivating = false;
            EmailContextToActivate.IsActivated = true;
            EmailContextToActivate.ActivationAttemptFailed = false;
            // The async lambda is posted to the UI context and nothing awaits it, so it catches
            // and logs its own refresh errors.
            AddinModule.CurrentInstance.UiContext.Post(async o =>
            {
                try
                {
                    await AddinModule.CurrentInstance.RefreshUserSettings(null);
                    AddinModule.CurrentInstance.UpdateAllForms();
                }
                catch (Exception e)
                {
                    _log.Error(nameof(activated), e);
                }
            }, null);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
