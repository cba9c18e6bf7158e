namespace Torletra.Forms.Controls.TorletraAnimation
{
    /// <summary>The TorletraAnimationCodeBehind strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class TorletraAnimationCodeBehind
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Forms.Controls.TorletraAnimation.TorletraAnimationCodeBehind", typeof(TorletraAnimationCodeBehind).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Encrypting</summary>
        internal static string Encrypting => ResourceManager.GetString("Encrypting", resourceCulture);

        /// <summary>Decrypting</summary>
        internal static string Decrypting => ResourceManager.GetString("Decrypting", resourceCulture);

        /// <summary>Encrypting as your organization requires</summary>
        internal static string AutoEncrypting => ResourceManager.GetString("AutoEncrypting", resourceCulture);

        /// <summary>Downloading</summary>
        internal static string Downloading => ResourceManager.GetString("Downloading", resourceCulture);

        /// <summary>Uploading</summary>
        internal static string Uploading => ResourceManager.GetString("Uploading", resourceCulture);

        /// <summary>Finalizing transfer</summary>
        internal static string FinalizingTransfer => ResourceManager.GetString("FinalizingTransfer", resourceCulture);

        /// <summary>left</summary>
        internal static string Left => ResourceManager.GetString("Left", resourceCulture);

        /// <summary>s</summary>
        internal static string SecondsAbbreviation => ResourceManager.GetString("SecondsAbbreviation", resourceCulture);
    }
}
