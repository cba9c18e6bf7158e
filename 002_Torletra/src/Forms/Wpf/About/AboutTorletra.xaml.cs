/*
 * Code-behind for an About dialog: the constructor fills the version and build-date labels, and an
 * overload of ShowDialog parents the window to a host native window and centres it once loaded.
 * Mouse and key handlers open the vendor site, show the open-source license form modally over this
 * window, close the dialog, or let the user drag it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using AddinExpress.MSO;
using Torletra.AutoUpdates;
using Torletra.Forms.OpenSource;
using Torletra.Helpers;
using Torletra.Util;
using WindowWrapper = Torletra.Helpers.WindowWrapper;

namespace Torletra.Forms.Wpf.About
{
    public partial class AboutTorletra
    {
        public AboutTorletra()
        {
            InitializeComponent();

            // The channel name is rendered with the general format specifier and uppercased, then
            // shown in parentheses after the version.
            var channel = $"{ReleaseChannel.Name:G}".ToUpper();
            VersionLabel.Text = AboutCodeBehind.FileVersion + " " + Utils.GetAssemblyFileVersion() + " (DEBUG)" +
                                $"({channel})";
            LastUpdatedLabel.Text = string.Format("{0} {1}",
                                                 AboutCodeBehind.LastUpdatedOn,
                                                 Utils.GetBuildDateTime());
        }

        public bool? ShowDialog(AddinExpress.MSO.IOLEWindow nativeWindow)
        {
            IntPtr parentWinHandle = WpfFormHelper.SetParentWindow(nativeWindow, this);

            // Subscribed before ShowDialog, which blocks until close; centring waits for Loaded,
            // when the window has been laid out.
            this.Loaded += (sender, args) =>
            {
                WpfFormHelper.CenterWindowOnParent(parentWinHandle, this);
            };
            return this.ShowDialog();
        }

        private void TorletraLink_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking it handled stops later routed handlers, such as the window-level drag
            // handler, from acting on the click.
            e.Handled = true;
            Process.Start("https://www.vendor.example");
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OpenSourceLink_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Wraps this WPF window's handle as a WinForms owner so the license form stays
                // modal above it.
                System.Windows.Forms.IWin32Window window =
                new WindowWrapper(new System.Windows.Interop.WindowInteropHelper(this).Handle);

                using (var openSourceDialog = new OpenSourceForm())
                {
                    openSourceDialog.ShowDialog(window);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at info level and swallowed, so the About dialog stays open.
                ApplicationContext.Logger.Info("TorletraAbout-OpenSourceLink", ex, "Could not show the Open Source License Form.");
            }
            e.Handled = true;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (!e.Key.Equals(Key.Escape)) return; 

            this.Close();
        }

        private void AboutTorletra_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
