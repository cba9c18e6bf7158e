using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GoogleCustom;
using GoogleCustom.Apis.Services;
using MiteRen.v2.Data;
using QuareNex.v2;
using Torletra.Analytics;
using Torletra.AutoUpdates.Models;
using Torletra.Json.Outlook;
using Torletra.Services;
using Torletra.Util;
using Xunit;
using RegisterRequest = QuareNex.v2.Data.RegisterRequest;

namespace Torletra.Tests
{
    /// <summary>
    /// Calls to the accounts, ACM, events, update and analytics services at StandIn.Host.
    /// </summary>
    public class ServiceTests
    {
        public ServiceTests()
        {
            StandIn.Use();
        }

        /// <summary>
        /// Requests pass through an AuthenticationInterceptor for the given users. It is called
        /// with no users for Register, EmailActivation and ClientConfig.
        /// </summary>
        private static QuareNexService Accounts(params UserSettingsOutlook[] users)
        {
            var service = new QuareNexService(new BaseClientService.Initializer());
            service.HttpClient.MessageHandler.ExecuteInterceptors.Add(new AuthenticationInterceptor(users, "test"));
            return service;
        }

        /// <summary>
        /// Creates an active email policy that authorizes "forward". It returns the 32-byte key the
        /// policy was built from, so tests can compare it with the key recovered from a contract.
        /// With no users, the owner alone is on it.
        /// </summary>
        private static async Task<(Policy policy, byte[] key)> CreatePolicy(UserSettingsOutlook owner, params string[] users)
        {
            var key = CryptoUtils.GetRandomBytes(32);
            var policy = new Policy
            {
                Owner = owner.UserId,
                Type = "email",
                Keys = Utils.GeneratePolicyKeysProperty(key, owner),
                SimplePolicy = new SimplePolicy { EmailUsers = users.ToList(), Authorizations = new List<string> { "forward" }, State = "active" }
            };
            Assert.True(await new AcmService(owner).CreatePolicyAsync(policy, CancellationToken.None));
            return (policy, key);
        }

        [Fact]
        public async Task AccountsRegisterThenTheBundleIsReadBack()
        {
            // Registration leaves the bundle pending until EmailActivation.
            var registered = await Accounts().Register(new RegisterRequest { UserId = "carol@example.com", Platform = "Outlook_Desktop" }).ExecuteAsync();
            var appId = registered.AppIdBundle.AppId;
            Assert.Equal("pending", registered.AppIdBundle.State);
            // DateTime.Parse turns a string with an offset into local time, so it is converted to
            // UTC before the comparison with UtcNow.
            Assert.True(DateTime.Parse(registered.AppIdBundle.EmailActivationLink.ExpirationDateTime).ToUniversalTime() > DateTime.UtcNow);
            await Accounts().EmailActivation(appId, Guid.NewGuid().ToString()).ExecuteAsync();

            // After activation carol has exactly one bundle, and it is active.
            var bundle = Assert.Single(await Accounts(StandIn.User("carol@example.com", appId)).BulkAppIdBundles().ExecuteAsync());
            Assert.Equal(appId, bundle.AppIdBundle.AppId);
            Assert.Equal("active", bundle.AppIdBundle.State);
            Assert.Equal("carol@example.com", bundle.UserId);
            var config = new ClientConfig(await Accounts().ClientConfig().ExecuteAsync());
            Assert.False(config.MessageIntegrityAes256Gcm);

            // A wrong app id raises a 401 exception instead of returning an empty list.
            var refused = await Assert.ThrowsAsync<TorletraHttpRequestException>(() => Accounts(StandIn.User("carol@example.com", "not-an-app-id")).BulkAppIdBundles().ExecuteAsync());
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, refused.StatusCode);
        }

        [Fact]
        public async Task FederatedSignInEndsAtActivationSuccessWithTheAppIdActive()
        {
            var state = await new Torletra.Services.AccountService.AccountService().RequestFederatedAuthorizationAsync("carol@example.com", "google", false, true);
            // The cookie value is a URL-encoded JSON AppIdBundle, so it is decoded before
            // deserializing.
            var appId = Newtonsoft.Json.JsonConvert.DeserializeObject<QuareNex.v2.Data.AppIdBundle>(System.Net.WebUtility.UrlDecode(state.Cookies.Single().Value)).AppId;
            // HttpClient follows redirects by default, so RequestMessage.RequestUri is the last
            // URI of the chain, not FederatedActivationUri.
            using (var http = new System.Net.Http.HttpClient())
            using (var landed = await http.GetAsync(state.FederatedActivationUri))
                Assert.EndsWith("/accounts/activation-success", landed.RequestMessage.RequestUri.AbsolutePath);
            Assert.Equal(appId, (await new Torletra.Services.AccountService.AccountService(StandIn.User("carol@example.com", appId)).GetActiveBundleAsync()).AppIdBundle.AppId);
        }

        [Fact]
        public async Task AcmContractForOwnerAndUnauthorizedUserThenRevoked()
        {
            var alice = StandIn.Alice();
            var (policy, key) = await CreatePolicy(alice, "dave@example.com");
            Assert.NotNull(policy.Uuid);
            Assert.StartsWith("https://" + StandIn.Host + "/storage/" + policy.Uuid, policy.StorageLinks.Payload.Upload);

            var contract = (await new AcmService(alice).GetContractAsync(policy.Uuid)).Result;
            Assert.True(contract.IsOwner);
            Assert.Equal("wrapped", contract.KeyAccess.Type);
            Assert.Equal(alice.PublicKeyFingerprint, contract.KeyAccess.Details.EncryptionInformation.KeyAccess.Details.PublicKeyFingerprint);
            // The key unwrapped with alice's settings matches the one the policy was created from.
            Assert.Equal(key, Utils.GetKeyFromContract(contract, new List<UserSettingsOutlook> { alice }));

            // An unauthorized user gets a result with no KeyAccess. A deactivated policy instead
            // throws with 403, as checked below.
            var denied = (await new AcmService(StandIn.Bob()).GetContractAsync(policy.Uuid)).Result;
            Assert.Null(denied.KeyAccess);
            Assert.Equal("unauthorized", denied.GooleApiException.RequestError.Reason);

            policy.SimplePolicy.State = "deactivated";
            Assert.True(await new AcmService(alice).UpdatePolicyAsync(policy));
            var revoked = await Assert.ThrowsAsync<TorletraHttpRequestException>(() => new AcmService(StandIn.Dave()).GetContractAsync(policy.Uuid, CancellationToken.None));
            Assert.Equal("deactivated", revoked.RequestError.Reason);
            Assert.Equal(System.Net.HttpStatusCode.Forbidden, revoked.StatusCode);
            // The owner still gets the contract, with its real state, to re-enable it.
            Assert.Equal("deactivated", (await new AcmService(alice).GetContractAsync(policy.Uuid)).Result.State);
        }

        [Fact]
        public async Task ForwardAddsAUserWhoCanThenOpen()
        {
            // No email users yet, so bob is refused until the forward.
            var (policy, key) = await CreatePolicy(StandIn.Alice());
            var bob = StandIn.Bob();
            Assert.NotNull((await new AcmService(bob).GetContractAsync(policy.Uuid)).Result.GooleApiException);

            Assert.True(await new AcmService(StandIn.Alice()).ForwardPolicies(new Forward { AuthorizedUsers = new List<string> { "bob@example.com" }, Uuids = new List<string> { policy.Uuid } }));

            var contract = (await new AcmService(bob).GetContractAsync(policy.Uuid)).Result;
            Assert.False(contract.IsOwner);
            Assert.Equal("bob@example.com", contract.AuthorizedUser);
            Assert.Equal(key, Utils.GetKeyFromContract(contract, new List<UserSettingsOutlook> { bob }));

            // bob may not pass on a policy without "forward": dave is not added.
            policy.SimplePolicy.Authorizations = new List<string>();
            // Bob stays on the policy and only "forward" is removed. The forward's return value is
            // ignored because only the resulting user list is checked.
            policy.SimplePolicy.EmailUsers = new List<string> { "bob@example.com" };
            Assert.True(await new AcmService(StandIn.Alice()).UpdatePolicyAsync(policy));
            await new AcmService(bob).ForwardPolicies(new Forward { AuthorizedUsers = new List<string> { "dave@example.com" }, Uuids = new List<string> { policy.Uuid } });
            Assert.DoesNotContain("dave@example.com", (await new AcmService(StandIn.Alice()).GetPolicyAsync(policy.Uuid)).SimplePolicy.EmailUsers);
        }

        [Fact]
        public async Task EventsListenerReportsARevokedId()
        {
            var alice = StandIn.Alice();
            var (kept, _) = await CreatePolicy(alice);
            var (revoked, _) = await CreatePolicy(alice);
            // Listening starts before the update so the revocation is not missed. The listener
            // answers with only the revoked uuid.
            var listening = new EventsService(alice).Listen(new List<string> { kept.Uuid, revoked.Uuid }, CancellationToken.None);

            revoked.SimplePolicy.State = "revoked";
            await new AcmService(alice).UpdatePolicyAsync(revoked);

            Assert.Equal(new[] { revoked.Uuid }, await listening);
        }

        [Fact]
        public void ForcedUpdateCheckSaysTheAddinIsUpToDate()
        {
            // TrySetResult keeps the first answer if the callback fires again.
            var answered = new TaskCompletionSource<(bool hasUpdates, string latest)>();
            using (var exit = new ManualResetEvent(false))
            using (var force = new ManualResetEvent(true))
            using (var stop = new CancellationTokenSource())
            {
                // force starts signaled so a check runs without waiting. exit is set once the
                // answer arrives to end the monitor.
                Torletra.AutoUpdates.UpdateManager.Instance.StartUpdateMonitor(stop.Token, new UpdateSettings { MinimumUpdateFrequencyHours = -1 }, exit, force,
                    (hasUpdates, installed, latest) => answered.TrySetResult((hasUpdates, latest)));
                // The wait is bounded so a silent monitor fails the test instead of hanging it.
                Assert.True(answered.Task.Wait(TimeSpan.FromSeconds(30)));
                exit.Set();
            }
            // The stand-in's latestVersion is the add-in's own version.
            Assert.Equal((false, "1.0.0"), answered.Task.Result);
        }

        [Fact]
        public void AnalyticsReachTheServerOnlyWhenUsageDataIsAllowed()
        {
            // The host must be set before Initialize.
            Analytics.Client.Analytics.Host = "https://" + StandIn.Host + "/analytics/";
            AnalyticsManager.Initialize();
            // The global setting allows usage data, so each user's own preference decides. The
            // finally block clears this static state for other tests.
            ApplicationContext.UpdateSettings = new UpdateSettings { SendUsageData = true };
            try
            {
                var allowed = StandIn.Alice();
                allowed.UserSettingsBundle.Preferences = new QuareNex.v2.Data.Preferences { SendUsageData = true };
                var refused = StandIn.Bob();
                refused.UserSettingsBundle.Preferences = new QuareNex.v2.Data.Preferences { SendUsageData = false };
                // A fresh marker tells this run's events apart from batches the server already
                // holds.
                var marker = Guid.NewGuid().ToString();

                AnalyticsManager.TrackMangledHtmlEvent(allowed, marker + "-allowed");
                AnalyticsManager.TrackMangledHtmlEvent(refused, marker + "-refused");
                // Flush so the batches are on the server before they are fetched.
                Analytics.Client.Analytics.Client.Flush();

                var sent = StandIn.AnalyticsBatches().ToString();
                Assert.Contains(marker + "-allowed", sent);
                Assert.DoesNotContain(marker + "-refused", sent);
            }
            finally
            {
                ApplicationContext.UpdateSettings = null;
                Analytics.Client.Analytics.SafelyDisposeClientObject();
            }
        }
    }
}
