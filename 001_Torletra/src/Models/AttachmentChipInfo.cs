using System.IO;
using Torletra.PfpService.Controller;

namespace Torletra.Models
{
    /// <summary>An attachment of a mail being sent, as its chip in the secure body shows it.</summary>
    public class AttachmentChipInfo
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public string FileSizeFormatted { get; set; }
        public string InlineContentId { get; set; }
        public bool IsInline { get; set; }
        public bool IsPfpAttachment { get; set; }
        public bool IsPfpReattachment { get; set; }
        public PfpPreviewLink PfpPreviewLink { get; set; }
        /// <summary>The attachment's TDF manifest XML.</summary>
        public string TdfXml { get; set; }
        public string TdoIdentifier { get; set; }

        /// <summary>
        /// The chip of an attachment encrypted into its own TDF; an attachment with a content id
        /// and data stands inline in the body, where the image with that id was.
        /// </summary>
        public static AttachmentChipInfo Create(string fileName, string fileSizeFormatted, long fileSize, string tdfXml,
            string tdoIdentifier, byte[] data = null, string contentId = null)
        {
            return new AttachmentChipInfo
            {
                FileName = fileName,
                FileSizeFormatted = fileSizeFormatted,
                FileSize = fileSize,
                TdfXml = tdfXml,
                TdoIdentifier = tdoIdentifier,
                InlineContentId = contentId,
                IsInline = !string.IsNullOrEmpty(contentId) && data != null
            };
        }

        /// <summary>
        /// The icon for a file name, one of the names in Lookups.ImageToBase64Map; the protected
        /// variant for files that open in the persistent-protection preview.
        /// </summary>
        public static string GetImageNameFromFileName(string fileName, bool isPersistentProtection = false)
        {
            string kind;
            switch (Path.GetExtension(fileName ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "pdf": kind = "pdf"; break;
                case "doc": case "docx": case "rtf": kind = "doc"; break;
                case "xls": case "xlsx": case "csv": kind = "xls"; break;
                case "ppt": case "pptx": kind = "ppt"; break;
                case "jpg": case "jpeg": case "png": case "gif": case "bmp": kind = "image"; break;
                case "txt": case "md": kind = "text"; break;
                case "zip": kind = "zip"; break;
                case "eml": case "msg": kind = "email"; break;
                default: kind = "file"; break;
            }
            return kind + (isPersistentProtection ? "-protected" : string.Empty) + ".png";
        }
    }
}
