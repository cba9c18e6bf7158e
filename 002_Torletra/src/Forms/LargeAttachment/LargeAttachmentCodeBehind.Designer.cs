namespace Torletra.Forms.LargeAttachment
{
    /// <summary>The LargeAttachmentCodeBehind strings, looked up by the current UI culture.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class LargeAttachmentCodeBehind
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Torletra.Forms.LargeAttachment.LargeAttachmentCodeBehind", typeof(LargeAttachmentCodeBehind).Assembly));

        internal static global::System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Folders cannot be attached. Drop files instead.</summary>
        internal static string DirectoryMessage => ResourceManager.GetString("DirectoryMessage", resourceCulture);

        /// <summary>Folder not supported</summary>
        internal static string DirectoryTitle => ResourceManager.GetString("DirectoryTitle", resourceCulture);
    }
}
