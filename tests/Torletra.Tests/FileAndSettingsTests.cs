using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Torletra.Pipelines;
using Torletra.Util;
using Xunit;

namespace Torletra.Tests
{
    public class FileAndSettingsTests
    {
        public FileAndSettingsTests()
        {
            StandIn.Use();
        }

        [Fact]
        public async Task FileProtectedAsTdf2IsDecryptedByTheRecipient()
        {
            var bytes = new byte[70000];
            new Random(5).NextBytes(bytes);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllBytes(path, bytes);

            var tdf = await TdfUtils.CreateTdfVersion2(path, "report.pdf", "alice@example.com", new List<string> { "bob@example.com" }, StandIn.Alice());
            Assert.Equal("application/pdf", tdf.GetReferenceValuePayload().mediaType);

            var received = new TDFv2(tdf.SerializeToString());
            var plain = await TdfUtils.DecryptTdf(received, new List<Json.Outlook.UserSettingsOutlook> { StandIn.Bob() }, null);
            Assert.Equal(bytes, new BinaryReader(plain).ReadBytes(bytes.Length + 1));
            Assert.Equal("bob@example.com", received.Contract.AuthorizedUser);

            // Storage that sends the payload chunked, with no Content-Length.
            var manifest = tdf.SerializeToString();
            var payloadUri = System.Text.RegularExpressions.Regex.Match(manifest, "https://[^\"<]*/payload").Value;
            var stored = await RetryHttpClient.Instance.GetByteArrayAsync(payloadUri);
            var listener = LoggingTests.StartListener(out var host);
            var served = Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.SendChunked = true;
                context.Response.OutputStream.Write(stored, 0, stored.Length);
                context.Response.Close();
            });
            plain = await TdfUtils.DecryptTdf(new TDFv2(manifest.Replace(payloadUri, host + "payload")), new List<Json.Outlook.UserSettingsOutlook> { StandIn.Bob() }, null);
            Assert.Equal(bytes, new BinaryReader(plain).ReadBytes(bytes.Length + 1));
            await served;
            listener.Close();
        }

        [Fact]
        public async Task TheSentLinkGivesTheMetadataAndContract()
        {
            var sent = await SendReadTests.Send(StandIn.Alice(), "bob@example.com");

            var rcaInfo = TdfUtils.ParseRemoteManifestUri(System.Net.WebUtility.HtmlEncode(sent.MicroTdfUrl));
            Assert.Equal(sent.CreateTdfMsg.Policy.StorageLinks.Metadata.Download, rcaInfo.MetadataUri);
            var metadata = await TdfUtils.FetchMetadata(rcaInfo);
            Assert.Equal("Merger", metadata.Subject);
            Assert.Equal("alice@example.com", metadata.SenderEmail);
            Assert.Equal(new[] { "bob@example.com" }, metadata.Recipients);

            var bob = StandIn.Bob();
            var contract = await TdfUtils.FetchContract(new TDFv2(metadata), new List<Json.Outlook.UserSettingsOutlook> { bob }, null);
            Assert.Equal(sent.CreateTdfMsg.Policy.Uuid, contract.PolicyId);
            Assert.Null(TdfUtils.ParseRemoteManifestUri("https://secure.example/start/#v=2.0.0&d=https%3A%2F%2Fx&dk=AAAA"));
        }

        [Fact]
        public void UserSettingsAreSavedThenLoadedWithTheirBundleFromTheServer()
        {
            var alice = StandIn.Alice();
            alice.PemEncodedPrivateKey = "-----BEGIN RSA PRIVATE KEY-----kept-----END RSA PRIVATE KEY-----";
            using (var appIds = Utils.CreateOrOpenAppIdsRegistryKey())
                foreach (var name in appIds.GetValueNames()) appIds.DeleteValue(name);
            new UpdateUserSettingsSingle { Msg = { SenderUserSetting = alice } }.Execute();

            var load = new LoadUserSettingsMany();
            load.Execute();
            var loaded = new Json.Outlook.UserSettingsCollection(load.Msg.UserSettingsCollection).GetUserSettings("ALICE@example.com");
            Assert.Equal(alice.PemEncodedPrivateKey, loaded.PemEncodedPrivateKey);
            Assert.True(loaded.IsActive);
            Assert.Equal("https://" + StandIn.Host + "/template", loaded.TemplateUri);
            Assert.True(loaded.CanCreatePolicies);
            Assert.Equal("Hello from Alice.", loaded.WelcomeMessage);
            // The org's default state, as the org writes it, holds when it allows no override.
            loaded.UserSettingsBundle.OrgSettings = new QuareNex.v2.Data.OrgSettings { DefaultTorletraState = "On" };
            Assert.Equal(SecureMode.ON, loaded.SecureMode);
            Assert.True(Utils.DeleteAppIdKey(alice.AppId));
        }
    }
}
