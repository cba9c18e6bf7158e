using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook.InMemory;
using OutlookHost;
using Torletra.Forms.AddressCorrection;
using Torletra.Forms.DLPViolation;
using Torletra.Forms.Settings;
using Xunit;

namespace Torletra.Tests
{
    /// <summary>The add-in loaded in the host stand-in, as start.sh runs it, against the backend stand-in.</summary>
    public class AddinHostTests : IClassFixture<AddinHostTests.Outlook>
    {
        /// <summary>The host runs on its own UI thread, as Outlook's; tests hand it commands.</summary>
        public class Outlook : IDisposable
        {
            public Outlook()
            {
                Program.Install(StandIn.Host, "alice@example.com=a11ce000-0000-4000-8000-000000000001", "bob@example.com=b0b00000-0000-4000-8000-000000000002");
                // Set from the window's Shown event; the constructor waits on it for up to 60
                // seconds and fails the whole fixture if it is never set.
                var loaded = new System.Threading.ManualResetEventSlim();
                var ui = new System.Threading.Thread(() =>
                {
                    // The host is created on the UI thread itself, so its window and the add-in's
                    // objects are owned by that thread, which is why later access is marshalled
                    // with Invoke.
                    Host = new Host("Outlook", "alice@example.com", "bob@example.com");
                    Host.Load();
                    Host.Window.Shown += (s, e) => loaded.Set();
                    // Blocks this thread in the message loop until Host.Quit, run from Dispose,
                    // ends it.
                    Application.Run(Host.Window);
                });
                // Windows Forms expects its UI thread to be a single-threaded apartment.
                ui.SetApartmentState(System.Threading.ApartmentState.STA);
                // A background thread cannot keep the test process alive if the loop never ends.
                ui.IsBackground = true;
                ui.Start();
                Assert.True(loaded.Wait(TimeSpan.FromSeconds(60)));
                // A window being shown does not mean the account settings are there yet; the ?.
                // covers the time before alice's settings exist, and the wait ends once they carry
                // a TemplateUri.
                Until(() => AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com")?.TemplateUri != null);
            }

            public Host Host { get; private set; }

            /// <summary>
            /// Quit is marshalled to the UI thread because the window belongs to it.
            /// </summary>
            public void Dispose() => Host.Window.Invoke(new Action(Host.Quit));
        }

        private readonly Host _host;

        public AddinHostTests(Outlook outlook) => _host = outlook.Host;

        /// <summary>
        /// Polls every 50 ms until done is true or the time runs out, then checks done once more,
        /// so a condition met on the last poll still passes. With the default 30 seconds that is
        /// about 600 polls before "timed out" fails the test.
        /// </summary>
        private static void Until(Func<bool> done, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                System.Threading.Thread.Sleep(50);
            Assert.True(done(), "timed out");
        }

        /// <summary>A typed command, run on the host's thread.</summary>
        private string Run(string command) => (string)_host.Window.Invoke(new Func<string>(() => _host.Run(command)));

        /// <summary>Answers the next window of type T that opens, as the user would.</summary>
        private void Answer<T>(Action<T> answer) where T : Form => _host.Window.Invoke(new Action(() =>
        {
            // A Windows Forms Timer ticks on the UI thread, so the form found on a tick can be
            // read and changed directly.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only a visible form counts, so a form that has been created but is not yet shown
                // is left until a later tick.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Disposing the timer stops it, so each Answer handles exactly one window.
                timer.Dispose();
                try
                {
                    answer(form);
                }
                finally
                {
                    // If the answer neither set a DialogResult nor clicked a button that set one,
                    // and also if the answer threw, Cancel closes the form so the command waiting
                    // on it can return.
                    if (form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
        }));

        /// <summary>
        /// Find searches nested controls by Name, and Single fails the test if the button is
        /// missing or appears more than once.
        /// </summary>
        private static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true).Single()).PerformClick();

        /// <summary>
        /// LastOrDefault takes the newest sent mail with that subject and gives null until one
        /// arrives, which is what the Until loops poll for.
        /// </summary>
        private OutlookMailItem Sent(string subject) => (OutlookMailItem)_host.Window.Invoke(new Func<object>(() =>
            _host.Application.Session.Store.SentItems.Contents.OfType<OutlookMailItem>().LastOrDefault(m => m.Subject == subject)));

        /// <summary>The number the host's commands give the folder's mail with this subject.</summary>
        private int Position(OutlookFolder folder, string subject) => (int)_host.Window.Invoke(new Func<object>(() =>
            folder.Contents.OfType<OutlookMailItem>().ToList().FindIndex(m => m.Subject == subject) + 1));

        /// <summary>
        /// Opens a new mail, brings Send Secure to the wanted state, fills in the fields, and
        /// returns the live item so tests can check its Sent flag afterwards.
        /// </summary>
        private OutlookMailItem Write(string to, string subject, bool secure)
        {
            // The add-in finishes the last send (closing its window) before the next one starts.
            Run("wait 1");
            // The ribbon text contains "Send Secure On [on]" only while secure sending is on, so a
            // click is made only when the state differs. For example, a wanted secure mail with no
            // "[on]" shown gets a click on "Send Secure Off", the label the button has in that
            // state.
            Run("new");
            if (Run("ribbon").Contains("Send Secure On [on]") != secure) Run("click " + (secure ? "Send Secure Off" : "Send Secure On"));
            Run("to " + to);
            Run("subject " + subject);
            // Every written mail has the same body words, so a test can show encryption by their
            // absence from the sent HTML.
            Run("body <p>the secret words</p>");
            return (OutlookMailItem)_host.Window.Invoke(new Func<object>(() => _host.Application.ActiveInspector().CurrentItem));
        }

        /// <summary>
        /// Checks the loaded ribbons and alice's settings: she is active, may create policies, and
        /// has exactly one DLP rule, with id payroll.
        /// </summary>
        [Fact]
        public void StartedAddinHasItsRibbonsAndTheAccountsOfTheProfile()
        {
            var ribbon = Run("ribbon");
            Assert.Contains("Options", ribbon);
            Assert.Contains("Authorize Accounts", ribbon);
            var alice = AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com");
            Assert.True(alice.IsActive);
            Assert.True(alice.CanCreatePolicies);
            Assert.Equal("payroll", alice.DataLossPrevention.Rules.Single().id);
        }

        [Fact]
        public void SecureSendGoesOutEncrypted()
        {
            Write("bob@example.com", "Secure hello", secure: true);
            // The reply to send starts with "held back" when the mail goes secure, and the
            // encrypted copy only shows up in Sent Items later, hence the wait.
            Assert.StartsWith("held back", Run("send"));
            Until(() => Sent("Secure hello") != null);
            Assert.DoesNotContain("the secret words", Sent("Secure hello").HTMLBody);
            // The sent HTML no longer holds the body words but does hold "Hello from Alice.".
            Assert.Contains("Hello from Alice.", Sent("Secure hello").HTMLBody);
            // bob's copy in the Inbox gets the lock icon (PR_ICON_INDEX 272).
            Until(() => (bool)_host.Window.Invoke(new Func<object>(() => _host.Application.Session.Store.Inbox.Contents.OfType<OutlookMailItem>()
                .Any(m => m.Subject == "Secure hello" && ((object[])m.PropertyAccessor.GetProperties(new[] { OutlookPropertyAccessor.Schema(0x10800003) }))[0] as int? == 272))));
        }

        [Fact]
        public async System.Threading.Tasks.Task SearchPaneFindsASecureMailByItsWordsAndNotAPlainOne()
        {
            // The body is overwritten after Write, so the budget sentence is what gets encrypted.
            Write("bob@example.com", "Quarterly numbers", secure: true);
            Run("body <p>The budget review is on Friday</p>");
            Run("send");
            Until(() => Sent("Quarterly numbers") != null);
            var html = Sent("Quarterly numbers").HTMLBody;
            var alice = AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com");
            // The query holds one token per word, joined with " AND "; each token must be in the
            // sent HTML while the plain word "budget" must not, so a search can only match through
            // the tokens.
            foreach (var token in Torletra.EncryptedSearch.EncryptedSearchManager.Instance.GenerateSearchQuery("budget review", alice.SearchKeyBytes).Split(new[] { " AND " }, StringSplitOptions.None))
                Assert.Contains(token, html);
            Assert.DoesNotContain("budget", html);
            // Decrypting as alice shows the original sentence survives the round trip.
            Assert.Contains("The budget review is on Friday", await SendReadTests.Read(html, StandIn.Alice()));

            // A plain mail with the same words checks that only the secure mail is returned by the
            // search.
            Write("bob@example.com", "Lunch", secure: false);
            Run("body <p>budget lunch</p>");
            Run("send");
            Assert.StartsWith("found", Run("search budget review"));
            var found = Run("list");
            Assert.Contains("Quarterly numbers", found);
            Assert.DoesNotContain("Lunch", found);
            // The reply for a search with no hits is exactly "found 0".
            Assert.Equal("found 0", Run("search holiday"));
            // Switches back to the Inbox so the search results do not stay the current view for
            // later tests.
            Run("folder Inbox");
        }

        [Fact]
        public async System.Threading.Tasks.Task ReattachedProtectedFileGivesItsOwnerTheFileAndARecipientTheStub()
        {
            var pdf = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "report.pdf");
            // These exact file contents are what the owner must get back at the end.
            System.IO.File.WriteAllText(pdf, "%PDF-1.4 the quarterly report");
            Write("bob@example.com", "Report", secure: true);
            Run("attach " + pdf);
            Run("send");
            Until(() => Sent("Report") != null);

            // bob's stub for the file, as the reading pane makes it from the add-in's template.
            var bob = AddinModule.UserSettingsCollection.GetUserSettings("bob@example.com");
            // Reading the first mail as bob yields exactly one protected attachment; its
            // descriptor and bob's settings give the preview link a recipient's stub points to.
            var original = (await SendReadTests.ReadMsg(Sent("Report").HTMLBody, bob)).RemoteContentLinkTdfs.SelectMany(t => t.Attachments).Single();
            var previewLink = Torletra.Helpers.PersistentFileProtectionHelper.GeneratePreviewLinkUrl(original, bob);
            var stub = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "report.pdf.tdf.html");
            // Fills the template's placeholders as the reading pane would, with timestamp "0", to
            // build bob's stub file.
            System.IO.File.WriteAllText(stub, TorletraApisResources.GetPfpAttachmentHtml().Replace("{{FILE_NAME}}", "report.pdf").Replace("{{POLICY_ID}}", original.PolicyUUID)
                .Replace("{{SR_PREVIEW_LINK}}", previewLink).Replace("{{UNIX_TIMESTAMP}}", "0").Replace("{{TDF_FILE_NAME}}", "report.pdf.tdf.html"));

            // alice now attaches that stub, a protected file she owns, to a second secure mail.
            Write("bob@example.com", "Report again", secure: true);
            Run("attach " + stub);
            Run("send");
            Until(() => Sent("Report again") != null);
            var html = Sent("Report again").HTMLBody;

            // The chip's download, as the reading pane runs it: a recipient gets the stub's link again, the owner the file.
            async System.Threading.Tasks.Task<string> download(Torletra.Json.Outlook.UserSettingsOutlook reader)
            {
                // Reads the second mail as reader, takes its single reattached chip, builds a TDF
                // from it, and fetches that TDF's contract for reader.
                var read = await SendReadTests.ReadMsg(html, reader);
                var chip = read.RemoteContentLinkTdfs.SelectMany(t => t.ReattachedPfpAttachments).Single();
                var tdf = Torletra.Helpers.PersistentFileProtectionHelper.GenerateTdf(chip, read.RemoteContentLinkTdfs);
                var users = new System.Collections.Generic.List<Torletra.Json.Outlook.UserSettingsOutlook> { reader };
                await Util.TdfUtils.FetchContract(tdf, users, read.ProcessedData);
                // IsOwner is a nullable bool, so null counts as not the owner and also gets the
                // preview link.
                if (tdf.Contract.IsOwner != true) return Torletra.Helpers.PersistentFileProtectionHelper.GeneratePreviewLinkUrl(tdf, reader);
                using (var file = new System.IO.StreamReader(await Util.TdfUtils.DecryptTdf(tdf, users, read.ProcessedData)))
                    return file.ReadToEnd();
            }
            // bob gets back the same link his stub holds, while alice gets the file's original
            // text.
            Assert.Equal(previewLink, await download(bob));
            Assert.Equal("%PDF-1.4 the quarterly report", await download(AddinModule.UserSettingsCollection.GetUserSettings("alice@example.com")));
        }

        [Fact]
        public void DebugLogOpensWithTheAddinsLog()
        {
            Run("close");
            Assert.Equal("clicked Debug Log; opened Torletra Debug Log", Run("click Debug Log"));
            // Single fails the test if clicking opens more than one log form.
            var form = (Form)_host.Window.Invoke(new Func<object>(() => Application.OpenForms.OfType<Torletra.Forms.LogMonitor.LogMonitorForm>().Single()));
            // Reads the text of the form's first control, fetched through Invoke on every call so
            // each check sees the current text.
            Func<string> text = () => (string)_host.Window.Invoke(new Func<object>(() => form.Controls[0].Text));
            Assert.NotEmpty(text());
            // A line written while it is open is followed; showing it again repeats nothing.
            var line = "written while the Debug Log is open " + Guid.NewGuid();
            System.IO.File.AppendAllText(((Logging.FileLogger)ApplicationContext.Logger).GetLogFileName(), line + Environment.NewLine);
            Func<int> shown = () => System.Text.RegularExpressions.Regex.Matches(text(), line).Count;
            Until(() => shown() > 0);
            _host.Window.Invoke(new Action(form.Hide));
            Run("click Debug Log");
            // One match after the form is shown again means reopening does not add the existing
            // lines a second time.
            Assert.Equal(1, shown());
            _host.Window.Invoke(new Action(form.Hide));
        }

        [Fact]
        public void ToggledOptionsReachThePolicyAtTheStandIn()
        {
            Write("bob@example.com", "Options on", secure: true);
            // Each option's click reply must end with "(on)", confirming the toggle took effect.
            foreach (var option in new[] { "One Click", "Watermark", "No Forward", "Persistent Protection" })
                Assert.EndsWith("(on)", Run("click " + option));
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "attached words");
            Run("attach " + file);
            Run("send");
            Until(() => Sent("Options on") != null);
            Assert.Equal(0, Sent("Options on").Attachments.Count);
            var policy = PolicyOf(Sent("Options on"));
            Assert.Single(policy["children"]);
            var authorizations = policy["simplePolicy"]["authorizations"].ToObject<string[]>();
            // Assert.Subset checks the three expected authorizations are all among the policy's
            // authorizations, which may hold more.
            Assert.Subset(new System.Collections.Generic.HashSet<string>(authorizations), new System.Collections.Generic.HashSet<string> { "no-auth", "watermark", "persistent-protection" });
            // No Forward turned on leaves "forward" out of the authorizations.
            Assert.DoesNotContain("forward", authorizations);
        }

        /// <summary>The policy of a mail alice sent, as the stand-in holds it.</summary>
        private static Newtonsoft.Json.Linq.JObject PolicyOf(OutlookMailItem sent)
        {
            // The policy id is read from the "Message ID: " text in the sent HTML.
            var uuid = System.Text.RegularExpressions.Regex.Match(sent.HTMLBody, "Message ID: ([0-9a-f-]+)").Groups[1].Value;
            using (var http = new System.Net.Http.HttpClient())
            {
                http.DefaultRequestHeaders.Add("X-appId", "a11ce000-0000-4000-8000-000000000001");
                http.DefaultRequestHeaders.Add("X-userId", "alice@example.com");
                // .Result blocks, since this helper and its callers are synchronous.
                return Newtonsoft.Json.Linq.JObject.Parse(http.GetStringAsync("https://" + StandIn.Host + "/acm/api/policies/" + uuid).Result);
            }
        }

        [Fact]
        public void TitusCustomActionGetsTheMailEncryptedWithItsOptions()
        {
            Write("bob@example.com", "Classified", secure: false);
            // The command marks the plain mail with the custom action property and option
            // PreventForwarding=true, then sends it; the add-in must still send it encrypted.
            Assert.Equal("set: Torletra.TitusCustomActionOnSend; sent", Run("titus PreventForwarding=true"));
            Assert.DoesNotContain("the secret words", Sent("Classified").HTMLBody);
            Assert.DoesNotContain("forward", PolicyOf(Sent("Classified"))["simplePolicy"]["authorizations"].ToObject<string[]>());
        }

        [Fact]
        public void SavedDraftOpensAgainWithSendSecureOn()
        {
            Write("bob@example.com", "Draft secure", secure: true);
            Run("save");
            Run("folder Drafts");
            // Position gives the draft's one-based number in the folder, as the open command
            // counts it.
            Run("open " + Position(_host.Application.Session.Store.Drafts, "Draft secure"));
            Assert.Contains("Send Secure On [on]", Run("ribbon"));
            Run("close");
            Run("folder Inbox");
        }

        [Fact]
        public void InlineSecureReplyIsSentEncryptedAndLeavesNoWindowOpen()
        {
            // alice sends to herself so a copy arrives in her own Inbox to reply to.
            Write("alice@example.com", "Reply to me", secure: false);
            Run("send");
            // The reply opens inline in the explorer rather than in a separate window.
            Assert.StartsWith("replying inline", Run("reply " + Position(_host.Application.Session.Store.Inbox, "Reply to me")));
            // The button is clicked by its "Off" label, and the reply must show that secure
            // sending is now on.
            Assert.EndsWith("(on)", Run("click Send Secure Off"));
            Run("send");
            Until(() => Sent("RE: Reply to me") != null);
            Assert.DoesNotContain("the secret words", Sent("RE: Reply to me").HTMLBody);
            // No inspector and no inline response may remain once the encrypted reply is out.
            Until(() => (bool)_host.Window.Invoke(new Func<object>(() => _host.Application.Inspectors.Count == 0 && _host.Explorer.ActiveInlineResponse == null)));
        }

        [Fact]
        public void UnknownRecipientIsCorrectedBeforeTheSecureSendAndCancelKeepsTheMail()
        {
            // "Bob Unknown" resolves to no address, so the send is expected to raise the
            // correction form, whose first address field is set to a real address.
            Write("Bob Unknown", "Corrected", secure: true);
            Answer<AddressCorrectionForm>(form =>
            {
                form.Controls.Find("address-1", true).Single().Text = "bob@example.com";
                Click(form, "applyAndSend");
            });
            Run("send");
            Until(() => Sent("Corrected") != null);

            // editEmail returns to editing instead of sending; after the two-second wait the kept
            // item must still be unsent, and its window is closed.
            var kept = Write("Nobody Known", "Not corrected", secure: true);
            Answer<AddressCorrectionForm>(form => Click(form, "editEmail"));
            Run("send");
            Run("wait 2");
            Assert.False(kept.Sent);
            Run("close");
        }

        [Fact]
        public void DlpPromptSendsSecureOrPlainOrNotAtAll()
        {
            // The DLP form is expected on each of these three plain sends; each Answer picks one
            // button, which decides whether the mail goes encrypted, plain, or not at all.
            var secure = Write("bob@example.com", "Payroll secure", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "sendSecureButton"));
            Run("send");
            Until(() => Sent("Payroll secure") != null);
            Assert.DoesNotContain("the secret words", Sent("Payroll secure").HTMLBody);

            Write("bob@example.com", "Payroll plain", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "sendUnencryptedButton"));
            Run("send");
            Until(() => Sent("Payroll plain") != null);
            Assert.Contains("the secret words", Sent("Payroll plain").HTMLBody);

            var held = Write("bob@example.com", "Payroll held", secure: false);
            Answer<DLPViolationForm>(form => Click(form, "cancelButton"));
            Run("send");
            Run("wait 2");
            Assert.False(held.Sent);
            Run("close");
        }

        [Fact]
        public async System.Threading.Tasks.Task PendingEmailActivationIsFoundForReactivationAndItsLinkActivatesIt()
        {
            // As the wizard's e-mail step does: register, then keep the pending settings.
            var carol = new Torletra.Json.Outlook.UserSettingsOutlook();
            // Registers carol by e-mail, which returns a pending app id bundle, and stores her
            // settings through the single-user pipeline.
            carol.UserSettingsBundle.AppIdBundle = await new Torletra.Services.AccountService.AccountService().RequestEmailAuthorizationAsync("carol@example.com");
            new Torletra.Pipelines.UpdateUserSettingsSingle { Msg = { SenderUserSetting = carol } }.Execute();
            try
            {
                // Reloading the settings lets PendingUserSettings find carol as the only pending
                // account.
                ApplicationContext.ResetUserSettings();
                var pending = Assert.Single(AddinModule.CurrentInstance.PendingUserSettings());
                Assert.Equal(carol.AppId, pending.AppId);

                // The link the stand-in prints, opened as the user does; the wizard's poll then sees the app id active.
                Assert.Null(await new Torletra.Services.AccountService.AccountService(pending).GetActiveBundleAsync());
                using (var http = new System.Net.Http.HttpClient())
                    (await http.GetAsync("https://" + StandIn.Host + "/accounts/email-activation?appId=" + carol.AppId + "&linkId=x")).EnsureSuccessStatusCode();
                Assert.Equal("active", (await new Torletra.Services.AccountService.AccountService(pending).GetActiveBundleAsync()).AppIdBundle.State);
            }
            finally
            {
                // carol's registry value is removed and the settings are reloaded even on failure,
                // so later tests see only the fixture's accounts.
                using (var appIds = Util.Utils.CreateOrOpenAppIdsRegistryKey())
                    appIds.DeleteValue(carol.AppId);
                ApplicationContext.ResetUserSettings();
            }
        }

        [Fact]
        public void OptionsOpenTheSettingsWhichSaveAChangedOption()
        {
            // The flag's current value is remembered so the test passes whichever way it starts;
            // the dialog flips the checkbox and closes with OK.
            var was = OptionsManager.HasFlag(UIOptions.FixBlankMessages);
            Answer<SettingsForm>(form =>
            {
                var fix = (CheckBox)form.Controls.Find("fixBlankMessagesCheckbox", true).Single();
                fix.Checked = !fix.Checked;
                form.DialogResult = DialogResult.OK;
            });
            Assert.StartsWith("clicked Options", Run("click Options"));
            // The UIOptions registry value must now hold the flipped FixBlankMessages bit.
            using (var config = Util.Utils.CreateOrOpenConfigRegistryKey())
                Assert.Equal(!was, ((UIOptions)Convert.ToUInt32(config.GetValue("UIOptions")) & UIOptions.FixBlankMessages) != 0);
        }

        [Fact]
        public void ProxyTabTestsTheAcmAddressThenClearsTheProxy()
        {
            // The stand-in is on this machine, which requests reach without going through the proxy.
            string tested = null, cleared = null;
            var testedOk = false;
            Answer<SettingsForm>(form =>
            {
                var tabs = (TabControl)form.Controls.Find("uiSettingsTab", true).Single();
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Name == "Proxy");
                ((RadioButton)form.Controls.Find("manualProxy", true).Single()).Checked = true;
                // Sets a manual proxy on the Proxy tab before applying.
                form.Controls.Find("proxyAddress", true).Single().Text = "127.0.0.1";
                form.Controls.Find("proxyPort", true).Single().Text = "3128";
                var message = form.Controls.Find("proxyMessageLabel", true).Single();
                // PerformClick runs the handler synchronously, so the message label's text and
                // colour can be read straight after it; green marks a passed test.
                Click(form, "proxyApplyButton");
                tested = message.Text;
                testedOk = message.ForeColor == System.Drawing.Color.Green;
                ((RadioButton)form.Controls.Find("noProxy", true).Single()).Checked = true;
                // Choosing no proxy and applying again must change the message text.
                Click(form, "proxyApplyButton");
                cleared = message.Text;
                form.DialogResult = DialogResult.OK;
            });
            Run("click Options");

            Assert.True(testedOk, tested);
            Assert.NotEqual(tested, cleared);
            // No account may keep a proxy once the settings close.
            Assert.All(AddinModule.UserSettingsCollection, u => Assert.Null(u.Proxy));
        }
    }
}
