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
            var ribbon = ActiveWindow is Inspector ? ADXRibbons.msrOutlookMailCompose : ADXRibbons.msrOutlookExplorer;
            return Components.OfType<ADXRibbonButton>().Where(b => b.Ribbons.HasFlag(ribbon)).ToList();
        }

        private string Caption(ADXRibbonCustomControl control) =>
            control.QueryProperty(ADXRibbonControlPropertyType.Caption, control.Caption, ActiveWindow) as string ?? control.Caption;

        private bool IsVisible(ADXRibbonCustomControl control) =>
            control.QueryProperty(ADXRibbonControlPropertyType.Visible, control.Visible, ActiveWindow) as bool? ?? control.Visible;

        /// <summary>Whether a toggle button shows pressed in the window, as the add-in answers any of the names Office asks under.</summary>
        private bool IsPressed(ADXRibbonButton button) =>
            new[] { ADXRibbonControlPropertyType.Pressed, ADXRibbonControlPropertyType.Checked, ADXRibbonControlPropertyType.rcpChecked, ADXRibbonControlPropertyType.rcptPressed }
                .Select(type => button.QueryProperty(type, null, ActiveWindow) as bool?)
                .FirstOrDefault(pressed => pressed != null) ?? button.Pressed;

        private object ActiveWindow => (object)_composeInspector ?? Explorer;

        private void ShowRibbon()
        {
            _ribbon.Controls.Clear();
            foreach (var button in RibbonButtons().Where(b => IsVisible(b)))
            {
                var shown = new Button { Text = Caption(button), AutoSize = true };
                shown.Click += (s, e) => Run("click " + button.Id);
                _ribbon.Controls.Add(shown);
            }
        }

        private IList<OutlookMailItem> Items => ((OutlookFolder)Explorer.CurrentFolder).Contents.OfType<OutlookMailItem>().ToList();

        private void ShowFolder()
        {
            _mailList.Items.Clear();
            foreach (var item in Items)
                _mailList.Items.Add($"{item.SenderEmailAddress}: {item.Subject}");
        }

        /// <summary>
        /// Runs one typed command and returns what happened. Commands: new, to, cc, subject, body,
        /// send, close, click (a ribbon button by caption or id), ribbon, folder, list, select, html,
        /// wait, quit.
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
                        _compose = (OutlookMailItem)Application.CreateItem(OlItemType.olMailItem);
                        _composeInspector = (OutlookInspector)_compose.GetInspector;
                        ShowRibbon();
                        return "new mail from " + Application.Session.AccountList.First().SmtpAddress;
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
                    case "click":
                        var button = RibbonButtons().FirstOrDefault(b => b.Id == arg || string.Equals(Caption(b), arg, StringComparison.OrdinalIgnoreCase));
                        if (button == null) return "no button " + arg;
                        if (button.ToggleButton) button.Pressed = IsPressed(button);
                        button.Click(ActiveWindow);
                        ShowRibbon();
                        return $"clicked {Caption(button)}" + (button.ToggleButton ? (IsPressed(button) ? " (on)" : " (off)") : string.Empty);
                    case "ribbon":
                        return string.Join(Environment.NewLine, RibbonButtons().Where(b => IsVisible(b)).Select(b => "  " + Caption(b) + (b.ToggleButton ? (IsPressed(b) ? " [on]" : " [off]") : string.Empty)));
                    case "folder":
                        Explorer.CurrentFolder = Application.Session.Store.AllFolders.First(f => string.Equals(f.Name, arg, StringComparison.OrdinalIgnoreCase));
                        ShowFolder();
                        return "folder " + Explorer.CurrentFolder.Name;
                    case "list":
                        ShowFolder();
                        return string.Join(Environment.NewLine, Items.Select((m, i) => $"  {i + 1}. {m.SenderEmailAddress}: {m.Subject}"));
                    case "select":
                        Explorer.Select(Items[int.Parse(arg) - 1]);
                        return "selected " + Items[int.Parse(arg) - 1].Subject;
                    case "html": return Items[int.Parse(arg) - 1].HTMLBody;
                    case "wait":
                        var until = DateTime.Now.AddSeconds(double.Parse(arg));
                        while (DateTime.Now < until) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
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

        private OutlookMailItem Compose => _compose ?? throw new InvalidOperationException("no mail being written: type new first");

        private void CloseCompose()
        {
            ((_Inspector)_composeInspector)?.Close(OlInspectorClose.olDiscard);
            _compose = null;
            _composeInspector = null;
            ShowRibbon();
        }

        /// <summary>Outlook's shutdown: the add-in is told it is being unloaded, then the application quits.</summary>
        public void Quit()
        {
            Module?.RaiseAddinBeginShutdown();
            Application.RaiseQuit();
            Window.Close();
        }
    }
}
