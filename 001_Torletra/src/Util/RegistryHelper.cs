using System;
using System.Globalization;
using Microsoft.Win32;

namespace Torletra.Util
{
    /// <summary>Switches read from the CONFIG registry key (user level first, then machine level).</summary>
    public static class RegistryHelper
    {
        public static bool IsTitusIntegrationEnabled() => IsConfigFlagSet("EnableTitusIntegration");

        public static bool Isi18nEnabled() => IsConfigFlagSet("I18nEnabled");

        public static bool IsHideRibbonsEnabled() => IsConfigFlagSet("HideRibbons");

        /// <summary>The add-in's registration key, under which Outlook keeps whether it loads.</summary>
        private const string AddinKeyName = @"Software\Microsoft\Office\Outlook\Addins\Outlook.AddinModule";

        /// <summary>Outlook's own UI language (Office's UILanguage LCID), else the thread's UI culture.</summary>
        public static CultureInfo GetOutlookUiCulture()
        {
            foreach (var version in new[] { "16.0", "15.0", "14.0" })
            {
                try
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\" + version + @"\Common\LanguageResources"))
                        if (key?.GetValue("UILanguage") is int lcid)
                            return new CultureInfo(lcid);
                }
                catch (Exception)
                {
                }
            }
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>Sets the add-in to load at start-up again, in case Outlook turned it off.</summary>
        public static void EnableTorletraAddin()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(AddinKeyName))
                    key?.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Info("EnableTorletraAddin: {0}", ex.Message);
            }
        }

        /// <summary>True for a DWORD 1 or the text "true" or "1".</summary>
        internal static bool IsConfigFlagSet(string valueName)
        {
            try
            {
                var value = Utils.GetConfigRegistryKeyValue(valueName);
                if (value is int number) return number != 0;
                var text = value as string;
                return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "1";
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
