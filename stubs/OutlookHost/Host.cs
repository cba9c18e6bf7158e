// Stand-in for Outlook hosting an Add-in Express add-in (neither is served): creates the in-memory
// Outlook, loads the add-in module as Add-in Express does, shows one window with the mail list,
// the add-in's panes and its ribbon buttons, and runs typed commands (see Run).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;

namespace OutlookHost
{
    public class Host
    {
        private readonly ListBox _mailList = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly FlowLayoutPanel _ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private OutlookMailItem _compose;
        private OutlookInspector _composeInspector;

        public Host(string profileName, params string[] accounts)
        {
            Application = new OutlookApplication(profileName, accounts);
            Window = new Form { Text = "Outlook - " + profileName, Width = 1100, Height = 700 };
            Window.Controls.Add(_mailList);
            Window.Controls.Add(_ribbon);
            _mailList.DoubleClick += (s, e) => { if (_mailList.SelectedIndex >= 0) Run("select " + (_mailList.SelectedIndex + 1)); };
        }

        public OutlookApplication Application { get; }
        public OutlookExplorer Explorer { get; private set; }
        public ADXAddinModule Module { get; private set; }
        public Form Window { get; }

        private IEnumerable<IComponent> Components => Module.GetContainer()?.Components.Cast<IComponent>() ?? Enumerable.Empty<IComponent>();

        /// <summary>
        /// Loads the add-in on the calling (UI) thread as Add-in Express does: the module is built,
        /// given the host, initialized, asked for its ribbons, told start-up is complete, and its
        /// panes are created in the explorer.
        /// </summary>
        public void Load(string addinAssembly = "Torletra.Outlook")
        {
            if (SynchronizationContext.Current == null)
                WindowsFormsSynchronizationContext.AutoInstall = true;
            var handle = Window.Handle;
            Explorer = Application.OpenExplorer();
            Explorer.Handle = handle;
            var type = LoadableTypes(Assembly.Load(addinAssembly)).First(t => typeof(ADXAddinModule).IsAssignableFrom(t) && !t.IsAbstract);
            Module = (ADXAddinModule)Activator.CreateInstance(type);
            // The host's major version is fixed at 16 here, whereas Outlook reports the major
            // version of the installed release.
            Module.HostMajorVersion = 16;
            Module.HostVersion = Application.Version;
            Module.HostApplication = Application;
            Module.RaiseAddinInitialize();
            foreach (var ribbon in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Mail.Compose" })
                Module.RaiseRibbonBeforeLoad(ribbon, "<customUI/>");
            Module.RaiseAddinStartupComplete();
            CreatePanes(Explorer, Window);
            ShowRibbon();
            ShowFolder();
        }

        /// <summary>The assembly's types that load here (its WPF types don't, under Mono).</summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        private void CreatePanes(object window, Control parent)
        {
            var manager = Components.OfType<ADXOlFormsManager>().FirstOrDefault();
            var forms = manager?.CreateForms(window) ?? new List<ADXOlForm>();
            foreach (var failure in manager?.Failures ?? new List<string>())
                Console.Error.WriteLine("pane not created: " + failure);
            manager?.Failures.Clear();
            foreach (var form in forms)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Dock = form.GetType().Name.Contains("Search") ? DockStyle.Top : DockStyle.Fill;
                parent.Controls.Add(form);
                form.BringToFront();
                form.Show();
            }
        }

        /// <summary>The add-in's ribbon buttons of the active window (explorer or compose), with the captions the add-in gives them.</summary>
        private IList<ADXRibbonButton> RibbonButtons()
        {
            // Any inspector gets the compose ribbon here, so buttons meant only for
            // Microsoft.Outlook.Mail.Read never show; Outlook gives a received mail opened in its
            // own window the read ribbon.
            var ribbon = ActiveWindow is Inspector ? ADXRibbons.msrOutlookMailCompose : ADXRibbons.msrOutlookExplorer;
            return Components.OfType<ADXRibbonButton>().Where(b => b.Ribbons.HasFlag(ribbon)).ToList();
        }

        /// <summary>What the add-in answers for a property under the first of Office's names it answers; the control's own value otherwise.</summary>
        private object Ask(ADXRibbonCustomControl control, object fallback, params ADXRibbonControlPropertyType[] names) =>
            names.Select(name => control.QueryProperty(name, null, ActiveWindow)).FirstOrDefault(value => value != null) ?? fallback;

        private string Caption(ADXRibbonCustomControl control) =>
            Ask(control, control.Caption, ADXRibbonControlPropertyType.Caption, ADXRibbonControlPropertyType.Label, ADXRibbonControlPropertyType.rcpLabel, ADXRibbonControlPropertyType.rcptLabel) as string ?? control.Caption;

        private bool IsVisible(ADXRibbonCustomControl control) =>
            Ask(control, control.Visible, ADXRibbonControlPropertyType.Visible, ADXRibbonControlPropertyType.rcpVisible, ADXRibbonControlPropertyType.rcptVisible) as bool? ?? control.Visible;

        private bool IsEnabled(ADXRibbonCustomControl control) =>
            Ask(control, control.Enabled, ADXRibbonControlPropertyType.Enabled, ADXRibbonControlPropertyType.rcpEnabled, ADXRibbonControlPropertyType.rcptEnabled) as bool? ?? control.Enabled;

        /// <summary>Whether a toggle button shows pressed in the window.</summary>
        private bool IsPressed(ADXRibbonButton button) =>
            Ask(button, button.Pressed, ADXRibbonControlPropertyType.Pressed, ADXRibbonControlPropertyType.Checked, ADXRibbonControlPropertyType.rcpChecked, ADXRibbonControlPropertyType.rcptPressed) as bool? ?? button.Pressed;

        /// <summary>Runs a built-in Outlook command (by its idMso) that the add-in may have repurposed; true when the add-in cancelled it.</summary>
        private bool Command(string idMso) =>
            Components.OfType<ADXRibbonCommand>().Where(c => c.IdMso == idMso).Aggregate(false, (cancelled, c) => c.Execute(ActiveWindow) || cancelled);

        private object ActiveWindow => (object)_composeInspector ?? Explorer;

        /// <summary>The mail the explorer lists: the last search's result, else the current folder's.</summary>
        private IList<OutlookMailItem> Items => Explorer.SearchResults ?? ((OutlookFolder)Explorer.CurrentFolder).Contents.OfType<OutlookMailItem>().ToList();

        private void ShowRibbon()
        {
            _ribbon.Controls.Clear();
            foreach (var button in RibbonButtons().Where(b => IsVisible(b)))
            {
                var shown = new Button { Text = Caption(button), AutoSize = true, Enabled = IsEnabled(button) };
                shown.Click += (s, e) => Run("click " + button.Id);
                _ribbon.Controls.Add(shown);
            }
        }

        private void ShowFolder()
        {
            _mailList.Items.Clear();
            foreach (var item in Items)
                _mailList.Items.Add($"{item.SenderEmailAddress}: {item.Subject}");
        }

        /// <summary>
        /// Runs one typed command and returns what happened. Commands: new, open, reply, to, cc,
        /// subject, body, attach, save, send, titus, close, click (a ribbon button by caption or id),
        /// ribbon, folder, list, search, select, html, wait, quit.
        /// </summary>
        public string Run(string line)
        {
            var parts = (line ?? string.Empty).Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "":
                        return string.Empty;
                    case "new":
                        if (Command("NewItem")) return "the add-in cancelled New";
                        return Open((OutlookMailItem)Application.CreateItem(OlItemType.olMailItem), "new mail from " + Application.Session.AccountList.First().SmtpAddress);
                    case "open":
                        var draft = Items[int.Parse(arg) - 1];
                        return Open(draft, "opened " + draft.Subject);
                    case "reply":
                        var original = Items[int.Parse(arg) - 1];
                        Explorer.Select(original);
                        if (Command("Reply")) return "the add-in cancelled Reply";
                        CloseCompose();
                        _compose = original.Reply();
                        Explorer.OpenInlineResponse(_compose);
                        ShowRibbon();
                        return "replying inline to " + original.SenderEmailAddress;
                    case "attach": Compose.Attachments.Add(arg); return "attached " + System.IO.Path.GetFileName(arg);
                    case "save":
                        Compose.Save();
                        CloseCompose(OlInspectorClose.olSave);
                        ShowFolder();
                        return "saved to Drafts";
                    case "to": Compose.To = arg; return "to: " + Compose.To;
                    case "cc": Compose.CC = arg; return "cc: " + Compose.CC;
                    case "subject": Compose.Subject = arg; return "subject: " + arg;
                    case "body": Compose.HTMLBody = "<html><body>" + arg + "</body></html>"; return "body set";
                    case "send":
                        var sending = Compose;
                        ((_MailItem)sending).Send();
                        if (sending.Sent) CloseCompose();
                        ShowFolder();
                        return sending.Sent ? "sent" : "held back by the add-in; it is in " + (sending.Parent as MAPIFolder)?.Name;
                    case "close": CloseCompose(); return "closed";
                    case "titus": return Titus(arg);
                    case "click":
                        // Of the buttons with this caption, a shown and enabled one.
                        var button = RibbonButtons().Where(b => b.Id == arg || string.Equals(Caption(b), arg, StringComparison.OrdinalIgnoreCase))
                            .OrderByDescending(b => IsVisible(b)).ThenByDescending(b => IsEnabled(b)).FirstOrDefault();
                        if (button == null) return "no button " + arg;
                        if (!IsEnabled(button)) return Caption(button) + " is disabled";
                        if (button.ToggleButton) button.Pressed = IsPressed(button);
                        var shown = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                        button.Click(ActiveWindow);
                        ShowRibbon();
                        var opened = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && !shown.Contains(f)).Select(f => f.Text).ToList();
                        return $"clicked {Caption(button)}" + (button.ToggleButton ? (IsPressed(button) ? " (on)" : " (off)") : string.Empty)
                            + (opened.Count > 0 ? "; opened " + string.Join(", ", opened) : string.Empty);
                    case "ribbon":
                        return string.Join(Environment.NewLine, RibbonButtons().Where(b => IsVisible(b)).Select(b => "  " + Caption(b) + (b.ToggleButton ? (IsPressed(b) ? " [on]" : " [off]") : string.Empty) + (IsEnabled(b) ? string.Empty : " (disabled)")));
                    case "folder":
                        Explorer.CurrentFolder = Application.Session.Store.AllFolders.First(f => string.Equals(f.Name, arg, StringComparison.OrdinalIgnoreCase));
                        ShowFolder();
                        return "folder " + Explorer.CurrentFolder.Name;
                    case "list":
                        ShowFolder();
                        return string.Join(Environment.NewLine, Items.Select((m, i) => $"  {i + 1}. {m.SenderEmailAddress}: {m.Subject}"
                            + (m.AttachmentList.Count > 0 ? " [" + string.Join(", ", m.AttachmentList.Cast<Attachment>().Select(a => a.FileName)) + "]" : string.Empty)));
                    case "search":
                        // As the user does: the phrase typed into the add-in's search pane, then its button.
                        var pane = Window.Controls.OfType<ADXOlForm>().FirstOrDefault(f => f.GetType().Name.Contains("Search"));
                        if (pane == null) return "no search pane";
                        pane.Controls.OfType<TextBox>().Single().Text = arg;
                        pane.Controls.OfType<Button>().Single().PerformClick();
                        ShowFolder();
                        return Explorer.SearchResults == null ? "no search ran" : "found " + Explorer.SearchResults.Count;
                    case "select":
                        Explorer.Select(Items[int.Parse(arg) - 1]);
                        return "selected " + Items[int.Parse(arg) - 1].Subject;
                    case "html": return Items[int.Parse(arg) - 1].HTMLBody;
                    case "wait":
                        var until = DateTime.Now.AddSeconds(double.Parse(arg));
                        while (DateTime.Now < until) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                        if (_compose != null && (_compose.Sent || Application.Inspectors.Find(_compose) == null && Explorer.ActiveInlineResponse != _compose))
                            CloseCompose();
                        ShowFolder();
                        return "waited " + arg + " s";
                    case "quit":
                        Quit();
                        return "bye";
                    default:
                        return "unknown command " + parts[0];
                }
            }
            catch (System.Exception ex)
            {
                return "error: " + ex.Message;
            }
        }

        /// <summary>
        /// Sends the mail being written as the TITUS classification add-in does with the add-in's
        /// custom action: at Outlook's ItemSend the options (Key=Value;… by TitusEncryptOptions
        /// member names; ExpirationDays/Hours give the expiry date, as the action computes it) are
        /// marshalled and message 16402 carries them with the compose window's handle to the
        /// module; the send goes on only when the add-in sets its success handle.
        /// </summary>
        private string Titus(string options)
        {
            var mail = Compose;
            var encrypt = new Torletra.Extensibility.TitusEncryptOptions();
            object boxed = encrypt;
            foreach (var pair in options.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')))
            {
                var property = typeof(Torletra.Extensibility.TitusEncryptOptions).GetProperty(pair[0].Trim()) ?? throw new ArgumentException("no option " + pair[0]);
                property.SetValue(boxed, Convert.ChangeType(pair[1].Trim(), Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
            }
            encrypt = (Torletra.Extensibility.TitusEncryptOptions)boxed;
            if (encrypt.ExpirationDays > 0 || encrypt.ExpirationHours > 0)
                encrypt.ExpirationDate = DateTime.UtcNow.AddHours(encrypt.ExpirationHours).AddDays(encrypt.ExpirationDays);

            var names = new[] { "Torletra.TitusCustomActionOnSend", "Torletra.TitusCustomActionOnSendError", "Torletra.TitusCustomActionOnSendFailFast" };
            var handles = names.Select(n => new EventWaitHandle(false, EventResetMode.AutoReset, n)).ToArray();
            string signalled = null;
            ApplicationEvents_11_ItemSendEventHandler onSend = (object item, ref bool cancel) =>
            {
                if (item != mail) return;
                var pointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(encrypt));
                System.Runtime.InteropServices.Marshal.StructureToPtr(encrypt, pointer, false);
                Module.SendMessage(16402, _composeInspector.Handle, pointer);
                var until = DateTime.Now.AddSeconds(60);
                int index;
                while ((index = WaitHandle.WaitAny(handles, 0)) == WaitHandle.WaitTimeout && DateTime.Now < until)
                    System.Windows.Forms.Application.DoEvents();
                signalled = index == WaitHandle.WaitTimeout ? "none (timed out)" : names[index];
                cancel = index != 0;
            };
            Application.ItemSend += onSend;
            try { ((_MailItem)mail).Send(); }
            finally
            {
                Application.ItemSend -= onSend;
                foreach (var handle in handles) handle.Dispose();
            }
            if (mail.Sent) CloseCompose();
            ShowFolder();
            return "set: " + (signalled ?? "none (the add-in held the mail back)") + (mail.Sent ? "; sent" : "; not sent");
        }

        private OutlookMailItem Compose => _compose ?? throw new InvalidOperationException("no mail being written: type new first");

        private string Open(OutlookMailItem item, string result)
        {
            CloseCompose();
            _compose = item;
            _composeInspector = (OutlookInspector)item.GetInspector;
            ShowRibbon();
            return result;
        }

        private void CloseCompose(OlInspectorClose mode = OlInspectorClose.olDiscard)
        {
            if (_composeInspector != null && Application.Inspectors.Find(_compose) != null) ((_Inspector)_composeInspector).Close(mode);
            if (_compose != null && Explorer.ActiveInlineResponse == _compose) Explorer.CloseInlineResponse();
            _compose = null;
            _composeInspector = null;
            ShowRibbon();
        }

        /// <summary>Outlook's (fast) shutdown: the application raises Quit; add-ins get no AddinBeginShutdown.</summary>
        public void Quit()
        {
            Application.RaiseQuit();
            Window.Close();
        }
    }
}
