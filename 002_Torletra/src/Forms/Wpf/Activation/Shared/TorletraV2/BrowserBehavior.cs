/*
 * Lets XAML bind an HTML string to a WebBrowser through the attached Html property. Its change
 * callback passes each new value to NavigateToString and ignores elements that are not a
 * WebBrowser.
 */
using System.Windows;
using System.Windows.Controls;


namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public static class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached(
            "Html", typeof(string), typeof(BrowserBehavior),
            new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        static void OnHtmlChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = d as WebBrowser;
            if (webBrowser != null)
                webBrowser.NavigateToString(e.NewValue as string);
        }
    }
}
