namespace Torletra.Forms.Wpf.Activation
{
    /// <summary>The ActivationCodeBehind strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class ActivationCodeBehind
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Forms.Wpf.Activation.ActivationCodeBehind", typeof(ActivationCodeBehind).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Activated</summary>
        internal static string ActivatedWord => ResourceManager.GetString("ActivatedWord", resourceCulture);

        /// <summary>Pending</summary>
        internal static string PendingWord => ResourceManager.GetString("PendingWord", resourceCulture);
    }
}
