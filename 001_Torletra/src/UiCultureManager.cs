using System.Globalization;
using System.Threading;
using Torletra.Analytics;
using Torletra.Content.html;
using Torletra.Properties;

namespace Torletra
{
    /// <summary>The language the add-in's windows, ribbons and mails use.</summary>
    public static class UiCultureManager
    {
        public static CultureInfo CurrentCulture => ApplicationContext.UiCulture;

        /// <summary>Sets the culture for the core's resources and as every thread's UI culture.</summary>
        public static void SetGlobalUiCulture(CultureInfo culture)
        {
            if (culture == null) return;
            ResourcesApis.Culture = culture;
            EmailTemplates.Culture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        public static void TrackLanguageDetected() =>
            AnalyticsManager.TrackLanguageDetectedEvent(null, "Outlook", CurrentCulture.Name);
    }
}
