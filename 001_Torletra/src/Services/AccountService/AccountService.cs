using System.Collections.Generic;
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
