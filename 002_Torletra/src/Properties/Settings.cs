/*
 * Exposes three user-scoped strings from one shared instance that Synchronized wraps for use
 * across threads; each getter reads the base indexer and casts the result to string.
 */
namespace Torletra.Properties
{
    /// <summary>The add-in's application settings; the ribbon names its screen tips after them.</summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The key is the property name itself, so renaming a property changes which stored value
        /// it reads.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        public string RevokeScreenTip => (string)this[nameof(RevokeScreenTip)];

        [global::System.Configuration.UserScopedSetting]
        public string ExpireScreenTip => (string)this[nameof(ExpireScreenTip)];

        [global::System.Configuration.UserScopedSetting]
        public string ForwardScreenTip => (string)this[nameof(ForwardScreenTip)];
    }
}
