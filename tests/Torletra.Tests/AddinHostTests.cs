using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook.InMemory;
using OutlookHost;
using Torletra.Forms.AddressCorrection;
using Torletra.Forms.DLPViolation;
using Xunit;

namespace Torletra.Tests
{
    /// <summary>The add-in loaded in the host stand-in, as start.sh runs it, against the backend stand-in.</summary>
    public class AddinHostTests : IClassFixture<AddinHostTests.Outlook>
    {
        public class Outlook : IDisposable
        {
            public Outlook()
            {
                Program.Install(StandIn.Host, "alice@example.com=a11ce000-0000-4000-8000-000000000001", "bob@example.com=b0b00000-0000-4000-8000-000000000002");
                Host = new Host("Outlook", "alice@example.com", "bob@example.com");
                Host.Load();
                Until(() => AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com")?.TemplateUri != null);
            }

            public Host Host { get; }

            public void Dispose() => Host.Quit();
        }

        private readonly Host _host;

        public AddinHostTests(Outlook outlook) => _host = outlook.Host;

        private static void Until(Func<bool> done, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>Answers the next window of type T that opens, as the user would.</summary>
        private static void Answer<T>(Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        private static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true).Single()).PerformClick();

        private OutlookMailItem Sent(string subject) =>
            _host.Application.Session.Store.SentItems.Contents.OfType<OutlookMailItem>().LastOrDefault(m => m.Subject == subject);

        private OutlookMailItem Write(string to, string subject, bool secure)
        {
            _host.Run("new");
            var toggle = _host.RibbonButtons().First(b => _host.Caption(b).StartsWith("Send Secure"));
            if (_host.IsPressed(toggle) != secure) _host.Run("click " + toggle.Id);
            _host.Run("to " + to);
            _host.Run("subject " + subject);
            _host.Run("body <p>the secret words</p>");
            return (OutlookMailItem)_host.Application.ActiveInspector().CurrentItem;
        }

        [Fact]
        public void StartedAddinHasItsRibbonsAndTheAccountsOfTheProfile()
        {
            var captions = _host.RibbonButtons().Where(b => _host.IsVisible(b)).Select(b => _host.Caption(b)).ToList();
            Assert.Contains("Options", captions);
            Assert.Contains("Authorize Accounts", captions);
            var alice = AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com");
            Assert.True(alice.IsActive);
            Assert.True(alice.CanCreatePolicies);
            Assert.Equal("payroll", alice.DataLossPrevention.Rules.Single().id);
        }

        [Fact]
        public void SecureSendGoesOutEncrypted()
        {
            Write("bob@example.com", "Secure hello", secure: true);
            Assert.StartsWith("held back", _host.Run("send"));
            Until(() => Sent("Secure hello") != null);
            Assert.DoesNotContain("the secret words", Sent("Secure hello").HTMLBody);
            Assert.Contains("Hello from Alice.", Sent("Secure hello").HTMLBody);
        }

        [Fact]
        public void UnknownRecipientIsCorrectedBeforeTheSecureSendAndCancelKeepsTheMail()
        {
            Write("Bob Unknown", "Corrected", secure: true);
            Answer<AddressCorrectionForm>(form =>
            {
                form.Controls.Find("address-1", true).Single().Text = "bob@example.com";
                Click(form, "applyAndSend");
            });
            _host.Run("send");
            Until(() => Sent("Corrected") != null);

            var kept = Write("Nobody Known", "Not corrected", secure: true);
            Answer<AddressCorrectionForm>(form => Click(form, "editEmail"));
            _host.Run("send");
            _host.Run("wait 2");
            Assert.False(kept.Sent);
            _host.Run("close");
        }

        [Fact]
        public void DlpPromptSendsSecureOrPlainOrNotAtAll()
        {
            var secure = Write("bob@example.com", "Payroll secure", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "sendSecureButton"));
            _host.Run("send");
            Until(() => Sent("Payroll secure") != null);
            Assert.DoesNotContain("the secret words", Sent("Payroll secure").HTMLBody);

            Write("bob@example.com", "Payroll plain", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "sendUnencryptedButton"));
            _host.Run("send");
            Until(() => Sent("Payroll plain") != null);
            Assert.Contains("the secret words", Sent("Payroll plain").HTMLBody);

            var held = Write("bob@example.com", "Payroll held", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "cancelButton"));
            _host.Run("send");
            _host.Run("wait 2");
            Assert.False(held.Sent);
            _host.Run("close");
        }
    }
}
