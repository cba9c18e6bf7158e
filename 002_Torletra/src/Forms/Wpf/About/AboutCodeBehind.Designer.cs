namespace Torletra.Forms.Wpf.About
{
    /// <summary>The AboutCodeBehind strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class AboutCodeBehind
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Forms.Wpf.About.AboutCodeBehind", typeof(AboutCodeBehind).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Version</summary>
        internal static string FileVersion => ResourceManager.GetString("FileVersion", resourceCulture);

        /// <summary>Last updated on</summary>
        internal static string LastUpdatedOn => ResourceManager.GetString("LastUpdatedOn", resourceCulture);
    }
}
