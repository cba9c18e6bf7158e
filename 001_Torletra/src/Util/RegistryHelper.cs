using System;

namespace Torletra.Util
{
    /// <summary>Switches read from the CONFIG registry key (user level first, then machine level).</summary>
    public static class RegistryHelper
    {
        public static bool IsTitusIntegrationEnabled() => IsConfigFlagSet("TitusIntegrationEnabled");

        public static bool Isi18nEnabled() => IsConfigFlagSet("I18nEnabled");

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
