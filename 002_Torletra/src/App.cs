using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Torletra
{
    /// <summary>
    /// The WPF application of the add-in's windows, which Outlook doesn't have: it holds the
    /// styles the wizard's steps look up, per brand. Where WPF is missing (Mono), the add-in goes
    /// on without it and its WPF windows can't open.
    /// </summary>
    public class App
    {
        public App()
        {
            try
            {
                createApplication();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                ApplicationContext.Logger?.Info("App - WPF is not available: " + e.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void createApplication()
        {
            var application = Application.Current ?? new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            foreach (var brand in new[] { "TorletraV2", "Titus" })
            {
                application.Resources[brand + "ButtonControlStylePrimary"] = new Style(typeof(Button));
                application.Resources[brand + "ButtonControlStyleSecondary"] = new Style(typeof(Button));
            }
            foreach (var brand in new[] { "Torletra", "Titus" })
            {
                application.Resources[brand + "TitleTextBlockStyle"] = new Style(typeof(TextBlock)) { Setters = { new Setter(TextBlock.FontSizeProperty, 18.0) } };
                application.Resources[brand + "DescriptionTextBlockStyle"] = new Style(typeof(TextBlock)) { Setters = { new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap) } };
            }
        }
    }
}
