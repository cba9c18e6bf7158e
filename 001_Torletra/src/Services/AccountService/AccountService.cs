using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using System.IO;
using System.Threading.Tasks;
using GoogleCustom.Apis.Services;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using QuareNex.v2;
using QuareNex.v2.Data;
using Torletra.Crypto;
using Torletra.Extensions;
using Torletra.Json.Outlook;
using Torletra.Util;

namespace Torletra.Services.AccountService
{
    /// <summary>The calls made to the accounts service (QuareNex) on behalf of an account.</summary>
    public class AccountService
    {
        private const string Platform = "Outlook_Desktop";
        private readonly QuareNexService _accounts;

        public AccountService() : this(null)
        {
        }

        public AccountService(UserSettingsOutlook userSettings)
        {
            _accounts = new QuareNexService(new BaseClientService.Initializer
            {
                GZipEnabled = false,
                ApplicationName = "Torletra.Net/" + Utils.GetAssemblyVersion(),
                HttpClientHandler = ApplicationContext.Proxy.ToHttpClientHandler()
            });
            var users = userSettings == null ? new List<UserSettingsOutlook>() : new List<UserSettingsOutlook> { userSettings };
            _accounts.HttpClient.MessageHandler.ExecuteInterceptors.Add(new AuthenticationInterceptor(users, nameof(AccountService)));
            _accounts.HttpClient.MessageHandler.ExecuteInterceptors.Add(new SetCustomRequestHeadersInterceptor());
        }

        /// <summary>
        /// Makes a new RSA key pair for the account, registers its public key and keeps the private
        /// key and fingerprint in the settings. A second caller for the same account waits for the
        /// first instead of making another pair.
        /// </summary>
        public async Task GenPublicKeyAndRegisterThreadSafe(UserSettingsOutlook userSettings)
        {
            lock (userSettings)
            {
                if (userSettings.PrivateKeyUpdating)
                {
                    userSettings.PrivateKeyUpdatingEvent.WaitOne();
                    return;
                }
                userSettings.PrivateKeyUpdating = true;
                userSettings.PrivateKeyUpdatingEvent.Reset();
            }

            try
            {
                var generator = new RsaKeyPairGenerator();
                generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
                var keyPair = generator.GenerateKeyPair();
                var publicKeyPem = ToPem(keyPair.Public);
                await _accounts.PublicKeyRegister(new PublicKeyRegisterRequest { PublicKey = publicKeyPem })
                    .SetUserSettingsForRequest(userSettings).ExecuteAsync().ConfigureAwait(false);

                userSettings.PemEncodedPrivateKey = ToPem(keyPair.Private);
                using (var crypto = new RsaCryptoProvider(publicKeyPem))
                    userSettings.PublicKeyFingerprint = crypto.GetPublicKeyFingerprint();
            }
            finally
            {
                userSettings.PrivateKeyUpdating = false;
                userSettings.PrivateKeyUpdatingEvent.Set();
            }
        }

        /// <summary>True when the account's organisation signs in through SAML.</summary>
        public async Task<bool> HasSamlConfig(string userId)
        {
            var config = await _accounts.SamlConfig(userId).ExecuteAsync().ConfigureAwait(false);
            return !string.IsNullOrWhiteSpace(config);
        }

        /// <summary>
        /// Registers a new app id for the address; the service e-mails its activation link to it.
        /// </summary>
        public async Task<AppIdBundle> RequestEmailAuthorizationAsync(string userId)
        {
            var response = await _accounts.Register(new RegisterRequest { UserId = userId, Platform = Platform })
                .ExecuteAsync().ConfigureAwait(false);
            return response?.AppIdBundle;
        }

        /// <summary>
        /// The page the browser opens to sign in with the provider (or SAML), and the cookie that
        /// carries the app id bundle back on "activation-success"; a new app id is registered
        /// first when asked.
        /// </summary>
        public async Task<EmailAuthState> RequestFederatedAuthorizationAsync(string userId, string provider, bool isSaml, bool registerAppId)
        {
            var bundle = registerAppId ? await RequestEmailAuthorizationAsync(userId).ConfigureAwait(false) : new AppIdBundle { UserId = userId };
            var path = isSaml
                ? $"saml-login?userId={Uri.EscapeDataString(userId)}&loginPlatform={Platform}&loginRedirectUrl={Uri.EscapeDataString(TorletraServiceUris.AccountsUri + "activation-success")}"
                : $"federated-activation?appId={Uri.EscapeDataString(bundle?.AppId ?? string.Empty)}&userId={Uri.EscapeDataString(userId)}&provider={provider}";
            var state = new EmailAuthState { FederatedActivationUri = new Uri(TorletraServiceUris.AccountsUri + path) };
            state.Cookies.Add(new Cookie("appIdBundle", WebUtility.UrlEncode(JsonConvert.SerializeObject(bundle)), "/", state.FederatedActivationUri.Host));
            return state;
        }

        /// <summary>The bundle of the account's app id once it is active; null while it is pending.</summary>
        public async Task<UserSettingsBundle> GetActiveBundleAsync()
        {
            try
            {
                var bundles = await _accounts.BulkAppIdBundles().ExecuteAsync().ConfigureAwait(false);
                return bundles?.FirstOrDefault(b => b?.AppIdBundle?.State == "active");
            }
            catch (GoogleCustom.TorletraHttpRequestException e) when (e.StatusCode == HttpStatusCode.Unauthorized)
            {
                return null;
            }
        }

        private static string ToPem(object key)
        {
            using (var writer = new StringWriter())
            {
                new PemWriter(writer).WriteObject(key);
                return writer.ToString();
            }
        }
    }
}
