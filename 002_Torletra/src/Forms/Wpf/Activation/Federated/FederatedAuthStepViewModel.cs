/*
 * Drives the federated sign-in step of account activation. It asks the account service for a
 * federated authorization, primes the browser's cookie store with the cookies that come back, and
 * later turns the cookies seen on the success page into completion arguments.
 * RegisterFederatedActivation runs first and yields the URI the view navigates to;
 * SetSetupCompleteArgs and then HandleSuccess run once that page reports success. HandleSuccess
 * stores the resulting app id bundle in the user's settings, registers a key through the account
 * service, publishes the updated settings and refreshes the add-in's forms, reverting the
 * account's activation flags if anything fails.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Threading;
using GoogleCustom.Apis.Logging;
using mshtml;
using Newtonsoft.Json;
using Torletra.Annotations;
using Torletra.Forms.Wpf.Activation.AccountSelect;
using Torletra.Forms.Wpf.Activation.AuthProviderSelect;
using Torletra.Forms.Wpf.Activation.Shared.TorletraV2;
using Torletra.Json.Outlook;
using Torletra.Pipelines;
using Torletra.Pipelines.Messages;
using Torletra.Services.AccountService;
using QuareNex.v2.Data;

namespace Torletra.Forms.Wpf.Activation.Federated
{
    public class FederatedAuthStepViewModel : BaseStepViewModel, INotifyPropertyChanged
    {
        private readonly IFederatedAuthStep step;
        private readonly Dispatcher dispatcher;
        private string emailAddress;
        private AccountActivationListItem emailContextToActivate;
        private EmailAuthState authState;

        /// <summary>
        /// Win32 WinINet call that reads the cookies stored for a URL into a caller-sized buffer;
        /// GetCookieString is its only caller.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool InternetGetCookieEx(
            string pchURL,
            string pchCookieName,
            StringBuilder pchCookieData,
            ref uint pcchCookieData,
            int dwFlags,
            IntPtr lpReserved);


        public string CancelButtonText
        {
            get => BrandedResourceManager.GetString("AuthSelectStep_CancelButton");
        }

        // Required for binding.
        public string EmailAddress
        {
            get => emailAddress;
            set
            {
                emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        /// <summary>
        /// Created lazily by SetSetupCompleteArgs or by the view's failure path and then reused, so
        /// success and failure details land on the same object.
        /// </summary>
        public StepCompletedEventArgs StepCompletedArgs { get; set; }

        public AccountActivationListItem EmailContextToActivate
        {
            get => emailContextToActivate;
            set
            {
                emailContextToActivate = value;
                EmailAddress = value?.EmailAddress;
                OnPropertyChanged(nameof(EmailContextToActivate));
            }
        }

        public EmailAuthState AuthState
        {
            get => authState;
            set
            {
                authState = value;
                OnPropertyChanged(nameof(AuthState));
            }
        }

        private readonly ILogger _log = ApplicationContext.Logger.ForType<AuthProviderSelectStepViewModel>();

        public FederatedAuthStepViewModel(IFederatedAuthStep step, Dispatcher dispatcher)
        {
            this.step = step;
            this.dispatcher = dispatcher;
        }

        public string Title => BrandedResourceManager.GetString("FedAuthStep_Activating") +" "+ EmailAddress;

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Title embeds EmailAddress, so a change to the address also raises a change for
            // Title.
            if (propertyName == nameof(EmailAddress))
            {
                OnPropertyChanged(nameof(Title));
            }
        }

        public void OnStepActivated(CancellationToken cancelToken)
        {
            // Clears any authorization left from an earlier activation; the cancellation token is
            // not used here.
            AuthState = null;
        }

        public async System.Threading.Tasks.Task<EmailAuthState> RegisterFederatedActivation()
        {
            try
            {
                var accounts = new AccountService();
                // The provider name and the SAML flag both come from EmailContextToActivate, which
                // must be set by now.
                AuthState = await accounts
                    .RequestFederatedAuthorizationAsync(EmailAddress, getProviderName(EmailContextToActivate.AuthProvider), EmailContextToActivate.IsSaml, true);

                if (AuthState != null)
                {
                    // Keeps only scheme, host and port, dropping path and query, so each cookie is
                    // set for the whole site rather than one page.
                    var baseUrl = AuthState.FederatedActivationUri.GetLeftPart(UriPartial.Authority);
                    
                    foreach (var cookie in AuthState.Cookies)
                    {
                        NativeMethods.InternetSetCookie(baseUrl, cookie.Name, cookie.Value);
                    }

                    return AuthState;
                }
            }
            catch (Exception e)
            {
                _log.Error("RegisterFederatedActivation",e);
            }

            // Null means no authorization. Either the service returned none, or an exception was
            // logged; that includes an unsupported provider rejected by getProviderName.
            return null;
        }

        /// <summary>
        /// Maps the provider enum to the name sent to the account service; any value outside the
        /// four listed cases throws ArgumentOutOfRangeException.
        /// </summary>
        private string getProviderName(AuthProviderType provider)
        {
            switch (provider)
            {
                case AuthProviderType.Google:
                    return "google";
                case AuthProviderType.Outlook:
                    return "windowslive";
                case AuthProviderType.Office365:
                    return "azuread";
                case AuthProviderType.Undefined:
                    return "undefined";
                default:
                    throw new ArgumentOutOfRangeException(nameof(provider), provider, "The type is not supported.");
            }
        }

        public StepCompletedEventArgs SetSetupCompleteArgs(Uri uri, DispHTMLDocument document)
        {
            // Step complete includes appIdBundle.
            var result = StepCompletedArgs ??
                         (StepCompletedArgs = new StepCompletedEventArgs {EmailAddress = EmailAddress});

            if (uri != null)
            {
                var cookieContainer = new CookieContainer();
                // Cookies come from two sources, the WinINet store for this URI and the page's own
                // document.cookie, merged into one container keyed on the URI.
                var cookieState = GetCookieString(uri.AbsoluteUri);
                if (!string.IsNullOrEmpty(cookieState))
                {
                    // Each ';'-separated piece is added on its own, and document cookies are added
                    // after stored ones, so a later cookie with the same name, domain and path
                    // replaces the earlier one.
                    var stateCookies = cookieState.Split(';');
                    foreach (var cookieString in stateCookies)
                    {
                        cookieContainer.SetCookies(uri, cookieString);
                    }
                }

                var documentCookie = document?.cookie;
                if (!string.IsNullOrEmpty(documentCookie))
                {
                    var documentCookies = documentCookie.Split(';');
                    foreach (var cookieString in documentCookies)
                    {
                        cookieContainer.SetCookies(uri, cookieString);
                    }
                }

                foreach (Cookie requestedCookie in cookieContainer.GetCookies(uri))
                {
                    // Any cookie whose name starts with appIdBundle, in any letter case, is
                    // URL-decoded and parsed as JSON into an AppIdBundle.
                    if (requestedCookie.Name.StartsWith("appIdBundle",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        var appIdBundleString = HttpUtility.UrlDecode(requestedCookie.Value);
                        var appIdBundle = JsonConvert.DeserializeObject<AppIdBundle>(appIdBundleString);
                        // Accepted only when the bundle's UserId equals EmailAddress ignoring
                        // case, so two addresses differing only in capitals still match; if
                        // several cookies match, the last one read wins.
                        if (appIdBundle?.UserId?.Equals(EmailAddress, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            // Decode and copy the cookie.
                            result.AppIdBundle = appIdBundleString;
                            result.AppId = appIdBundle.AppId;
                        }
                    }
                }
            }

            return result;
        }
        
        private static string GetCookieString(string url)
        {
            // Starts with a buffer of 262144 characters. A failed call that reports a non-zero
            // size is retried once with a buffer of that size; any other failure returns null.
            uint pchCookieData = 262144;
            var dwFlags = 8192;

            var cookieData = new StringBuilder(Convert.ToInt32(pchCookieData));
            if (!InternetGetCookieEx(url, null, cookieData, ref pchCookieData, dwFlags, IntPtr.Zero))
            {
                if (pchCookieData == 0) return null;

                cookieData = new StringBuilder(Convert.ToInt32(pchCookieData));
                if (!InternetGetCookieEx(url, null, cookieData, ref pchCookieData, dwFlags, IntPtr.Zero)) return null;
            }

            return cookieData.ToString();
        }


        public void HandleSuccess(object sender, StepCompletedEventArgs args)
        {
            try
            {
                // Flags are set first so activationFailed can reverse them if any later step
                // throws.
                EmailContextToActivate.IsActivated = true;
                EmailContextToActivate.ActivationAttemptFailed = false;

                // Uses the stored settings for the address, or builds new ones whose bundle
                // carries only the UserId.
                var user = AddinModule.UserSettingsCollection.GetUserSettings(args.EmailAddress, true) ??
                           new UserSettingsOutlook
                           {
                               UserSettingsBundle = {AppIdBundle = {UserId = args.EmailAddress}}
                           };

                if (user != null)
                {
                    // Replaces the whole bundle with the one taken from the success cookie, then
                    // forces its State and AppId; earlier bundles are dropped.
                    user.UserSettingsBundle.AppIdBundle = JsonConvert.DeserializeObject<AppIdBundle>(args.AppIdBundle);
                    user.UserSettingsBundle.AppIdBundle.State = "active";
                    user.UserSettingsBundle.AppIdBundle.AppId = args.AppId;
                    user.PreviousUserSettingsBundles?.Clear();
                }

                // Blocks until key generation and registration finish, so the settings update
                // below runs only after registration completes.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    var accounts = new AccountService(user);
                    await accounts.GenPublicKeyAndRegisterThreadSafe(user).ConfigureAwait(false);
                }).GetAwaiter().GetResult();

                var updateMsg = new UpdateUserSettingsSingle();
                updateMsg.Msg.SenderUserSetting = user;
                updateMsg.Execute();

                // Refreshes settings and forms on the add-in's UI context; failures there are
                // routed to activationFailed like those above.
                AddinModule.CurrentInstance.UiContext.Send(async o =>
                {
                    try
                    {
                        await AddinModule.CurrentInstance.RefreshUserSettings();
                        AddinModule.CurrentInstance.UpdateAllForms();
                    }
                    catch (Exception e)
                    {
                        activationFailed(e);
                    }
                }, null);
            }
            catch (Exception e)
            {
                activationFailed(e);
            }
        }

        /// <summary>Reverts the activation flags and logs the error.</summary>
        private void activationFailed(Exception e)
        {
            EmailContextToActivate.ActivationAttemptFailed = true;
            EmailContextToActivate.IsActivated = false;
            _log.Error("FederatedAuthStepViewModel-HandleSuccess", e);
        }
    }
}
