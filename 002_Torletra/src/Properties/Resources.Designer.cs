namespace Torletra.Properties
{
    /// <summary>The Resources strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>About</summary>
        internal static string AboutCaption => ResourceManager.GetString("AboutCaption", resourceCulture);

        /// <summary>Authorize Accounts</summary>
        internal static string AuthorizeAccountsCaption => ResourceManager.GetString("AuthorizeAccountsCaption", resourceCulture);

        /// <summary>Dashboard</summary>
        internal static string DashboardCaption => ResourceManager.GetString("DashboardCaption", resourceCulture);

        /// <summary>Debug Log</summary>
        internal static string DebugLogCaption => ResourceManager.GetString("DebugLogCaption", resourceCulture);

        /// <summary>Watermark</summary>
        internal static string ExpandedWatermarkedCaption => ResourceManager.GetString("ExpandedWatermarkedCaption", resourceCulture);

        /// <summary>Expire</summary>
        internal static string ExpireCaption => ResourceManager.GetString("ExpireCaption", resourceCulture);

        /// <summary>No Forward</summary>
        internal static string ForwardCaption => ResourceManager.GetString("ForwardCaption", resourceCulture);

        /// <summary>Initializing...</summary>
        internal static string InitializingTorletraCaption => ResourceManager.GetString("InitializingTorletraCaption", resourceCulture);

        /// <summary>One Click</summary>
        internal static string OneClickCaption => ResourceManager.GetString("OneClickCaption", resourceCulture);

        /// <summary>Options</summary>
        internal static string OptionsCaption => ResourceManager.GetString("OptionsCaption", resourceCulture);

        /// <summary>Persistent Protection</summary>
        internal static string PFPCaption => ResourceManager.GetString("PFPCaption", resourceCulture);

        /// <summary>Personal Intro</summary>
        internal static string PersonalIntroCaption => ResourceManager.GetString("PersonalIntroCaption", resourceCulture);

        /// <summary>Revoke</summary>
        internal static string RevokeCaption => ResourceManager.GetString("RevokeCaption", resourceCulture);

        /// <summary>Re-authorize</summary>
        internal static string RevokeReAuthorizeCaption => ResourceManager.GetString("RevokeReAuthorizeCaption", resourceCulture);

        /// <summary>Activate Secure Send</summary>
        internal static string SendSecureActivateCaption => ResourceManager.GetString("SendSecureActivateCaption", resourceCulture);

        /// <summary>Send Secure Off</summary>
        internal static string SendSecureOffCaption => ResourceManager.GetString("SendSecureOffCaption", resourceCulture);

        /// <summary>Send Secure On</summary>
        internal static string SendSecureOnCaption => ResourceManager.GetString("SendSecureOnCaption", resourceCulture);

        /// <summary>Settings</summary>
        internal static string SettingsCaption => ResourceManager.GetString("SettingsCaption", resourceCulture);

        /// <summary>Tutorial</summary>
        internal static string TutorialCaption => ResourceManager.GetString("TutorialCaption", resourceCulture);

        /// <summary>Managed PDFs</summary>
        internal static string WatermarkedCaption => ResourceManager.GetString("WatermarkedCaption", resourceCulture);

        /// <summary>Authorize your e-mail accounts</summary>
        internal static string AuthorizeAccountsScreenTip => ResourceManager.GetString("AuthorizeAccountsScreenTip", resourceCulture);

        /// <summary>Watermark the attachments</summary>
        internal static string ExpandedWatermarkedScreenTip => ResourceManager.GetString("ExpandedWatermarkedScreenTip", resourceCulture);

        /// <summary>Set when the message expires</summary>
        internal static string ExpireScreenTip => ResourceManager.GetString("ExpireScreenTip", resourceCulture);

        /// <summary>Stop recipients from forwarding</summary>
        internal static string ForwardScreenTip => ResourceManager.GetString("ForwardScreenTip", resourceCulture);

        /// <summary>Let recipients open without signing in</summary>
        internal static string OneClickScreenTip => ResourceManager.GetString("OneClickScreenTip", resourceCulture);

        /// <summary>Keep the attachments protected after download</summary>
        internal static string PFPScreenTip => ResourceManager.GetString("PFPScreenTip", resourceCulture);

        /// <summary>Add a personal introduction</summary>
        internal static string PersonalIntroScreenTip => ResourceManager.GetString("PersonalIntroScreenTip", resourceCulture);

        /// <summary>The introduction is shown in clear text above the secure message.</summary>
        internal static string PersonalIntroSuperTip => ResourceManager.GetString("PersonalIntroSuperTip", resourceCulture);

        /// <summary>Revoke access to the message</summary>
        internal static string RevokeScreenTip => ResourceManager.GetString("RevokeScreenTip", resourceCulture);

        /// <summary>Encrypt the message when it is sent</summary>
        internal static string SendSecureScreenTip => ResourceManager.GetString("SendSecureScreenTip", resourceCulture);

        /// <summary>Send PDFs as managed, watermarked files</summary>
        internal static string WatermarkedScreenTip => ResourceManager.GetString("WatermarkedScreenTip", resourceCulture);

        /// <summary>A new version is ready to install. Install it now?</summary>
        internal static string checkForUpdates_message => ResourceManager.GetString("checkForUpdates_message", resourceCulture);

        /// <summary>The update is installed when Outlook restarts.</summary>
        internal static string checkForUpdates2_message => ResourceManager.GetString("checkForUpdates2_message", resourceCulture);

        /// <summary>Update available</summary>
        internal static string checkForUpdates_title => ResourceManager.GetString("checkForUpdates_title", resourceCulture);

        /// <summary>Outlook is low on memory. Restart Outlook.</summary>
        internal static string outOfMemory_message => ResourceManager.GetString("outOfMemory_message", resourceCulture);

        /// <summary>Out of memory</summary>
        internal static string outOfMemory_title => ResourceManager.GetString("outOfMemory_title", resourceCulture);

        /// <summary>This version of Outlook is not supported.</summary>
        internal static string outlookVersionNotSupported_message => ResourceManager.GetString("outlookVersionNotSupported_message", resourceCulture);

        /// <summary>Outlook not supported</summary>
        internal static string outlookVersionNotSupported_title => ResourceManager.GetString("outlookVersionNotSupported_title", resourceCulture);

        /// <summary>Unable to connect to the server.</summary>
        internal static string unableToConnect_message => ResourceManager.GetString("unableToConnect_message", resourceCulture);

        /// <summary>Unable to connect</summary>
        internal static string unableToConnect_title => ResourceManager.GetString("unableToConnect_title", resourceCulture);

        internal static System.Drawing.Bitmap mso_spinninglogo_blue_2 => (System.Drawing.Bitmap)ResourceManager.GetObject("mso_spinninglogo_blue_2", resourceCulture);

        /// <summary>Use this introduction for this email only</summary>
        internal static string PersonalIntroApplyToCurrentEmailOnly => ResourceManager.GetString("PersonalIntroApplyToCurrentEmailOnly", resourceCulture);

        /// <summary>Search encrypted email</summary>
        internal static string EncryptedSearchCaption => ResourceManager.GetString("EncryptedSearchCaption", resourceCulture);
    }
}
