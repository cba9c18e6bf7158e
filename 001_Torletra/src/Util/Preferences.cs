using System.Collections.Generic;
using Torletra.Helpers;

namespace Torletra.Util
{
    /// <summary>File preferences of the client.</summary>
    public static class Preferences
    {
        /// <summary>The media types that open in the protected preview, watermarked when the policy asks for it.</summary>
        public static IList<string> EncryptedMimeTypes() => PfpFileConst.PDF_TRON_SUPPORTED_MEDIA_TYPES;
    }
}
