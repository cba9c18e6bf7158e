/*
 * Gathers string constants for file previews: data attribute names placed on file elements, an
 * input element id, and the media types and file extensions that the preview component accepts.
 */
using Torletra.Util;

namespace Torletra.Helpers
{
    public static class PfpFileConst
    {
        // data attributes for a file
        public const string DATA_POLICY_UUID = "data-policy-uuid";
        public const string DATA_NAME = "data-name";
        public const string DATA_TIMESTAMP = "data-timestamp";
        public const string DATA_PREVIEW_LINK = "data-preview-link";

        public const string INPUT_ELEMENT_ID = "previewLink";

        /// <summary>
        /// Filled once, when the class is first used, by looking up Lookups.MimeTypes with
        /// extension keys written without a dot.
        /// </summary>
        public static readonly string[] PDF_TRON_SUPPORTED_MEDIA_TYPES =
                {
                                        Lookups.MimeTypes["pdf"],
                                        Lookups.MimeTypes["docx"],
                                        Lookups.MimeTypes["xlsx"],
                                        Lookups.MimeTypes["pptx"],
                                        Lookups.MimeTypes["jpg"],
                                        Lookups.MimeTypes["jpeg"],
                                        Lookups.MimeTypes["png"]
                };
        /// <summary>
        /// Entries include the leading dot and are lower-case, so any value compared against them
        /// needs the same form.
        /// </summary>
        public static readonly string[] PDF_TRON_SUPPORTED_FILE_EXTENSIONS =
        {
                                                ".pdf", ".docx", ".xlsx", ".pptx", ".jpg", ".jpeg", ".png", ".md"
        };
    }
}
