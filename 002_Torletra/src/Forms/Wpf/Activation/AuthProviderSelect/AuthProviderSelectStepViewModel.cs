/*
 * Holds the state behind the authentication-provider selection step of the activation wizard, and
 * decides whether that step is shown at all. EmailContextToActivate supplies the account, and
 * setting it also updates EmailAddress so that bindings on both refresh.
 * FetchAndPopulateIsSamlProperty looks up whether the address has a SAML configuration and stores
 * the answer on that account. OnStepActivated reads that flag and, when it is set, moves straight
 * on through the step interface.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GoogleCustom.Apis.Logging;
using Torletra.Annotations;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Services.AccountService;

namespace Torletra.Forms.Wpf.Activation.AuthProviderSelect
{
    public class AuthProviderSelectStepViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        private readonly IAuthProviderSelectStep authProviderSelectStep;
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// Set only by OnStepActivated. Until then it is the default token, so a fetch run earlier
        /// cannot be cancelled.
        /// </summary>
        private CancellationToken _cancelToken;

        public string Title => BrandedResourceManager.GetString("AuthSelectStep_Title");
        public AuthProviderSelectStepViewModel(IAuthProviderSelectStep authProviderSelectStep, Dispatcher dispatcher)
        {
            this.authProviderSelectStep = authProviderSelectStep;
            this.dispatcher = dispatcher;
        }

        public string CancelButtonText
        {
            get => BrandedResourceManager.GetString("AuthSelectStep_CancelButton");
        }

        // Required for binding.
        private string emailAddress;
        public string EmailAddress
        {
            get => emailAddress;
            set
            {
                emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        private AccountActivationListItem emailContextToActivate;
        public AccountActivationListItem EmailContextToActivate
        {
            get => emailContextToActivate;
            set
            {
                emailContextToActivate = value;
                // A null account clears EmailAddress rather than throwing.
                EmailAddress = value?.EmailAddress;
                OnPropertyChanged(nameof(EmailContextToActivate));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly ILogger _log = ApplicationContext.Logger.ForType<AuthProviderSelectStepViewModel>();

        public void OnStepActivated(CancellationToken cancelToken)
        {
            _cancelToken = cancelToken;
            // EmailContextToActivate must be set before activation, since it is dereferenced here
            // without a null check; when IsSaml is false nothing happens and the step stays
            // visible.
            if (EmailContextToActivate.IsSaml)
            {
                // Skips the step.
                authProviderSelectStep.RaiseOnNext(this, new EventArgs());
            }
        }

        public void FetchAndPopulateIsSamlProperty()
        {
            try
            {
                var address = EmailContextToActivate?.EmailAddress;
                if (!String.IsNullOrEmpty(address))
                {
                    // Runs the lookup on the thread pool and blocks the caller until it finishes,
                    // so IsSaml is set when this method returns. A missing account or an empty
                    // address skips the lookup and leaves IsSaml as it was.
                    var task = Task.Run(async () =>
                    {
                        var accounts = new AccountService();
                        EmailContextToActivate.IsSaml = await accounts.HasSamlConfig(address).ConfigureAwait(false);
                    }, _cancelToken);
                    task.GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                // Any failure, including cancellation through _cancelToken, is logged and
                // swallowed, leaving IsSaml unchanged.
                _log.Error("FetchAndPopulateIsSamlProperty",e);
            }
        }
    }
}
