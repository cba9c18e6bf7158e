using System.Net;

namespace Torletra.Models
{
    /// <summary>What a chip already in a received body says of its attachment.</summary>
    public class AttachmentChipMetaData
    {
        public AttachmentChipMetaData(string previewLink, string pfpPreviewLinkText, string tdoId, string fileSize, string fileName)
        {
            PreviewLink = previewLink;
            PfpPreviewLinkOriginal = pfpPreviewLinkText;
            PfpPreviewLink = string.IsNullOrWhiteSpace(pfpPreviewLinkText) ? null : WebUtility.HtmlDecode(pfpPreviewLinkText.Trim());
            TdoId = tdoId;
            FileSize = fileSize;
            FileName = fileName;
        }

        public string FileName { get; set; }
        public string FileSize { get; set; }
        /// <summary>The preview link of a reattached protected file, decoded; null when the chip has none.</summary>
        public string PfpPreviewLink { get; set; }
        public string PfpPreviewLinkOriginal { get; set; }
        public string PreviewLink { get; set; }
        public string TdoId { get; set; }
    }
}
