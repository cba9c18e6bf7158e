/*
 * Static lookup tables keyed by file extension, all compared without regard to case.
 * GetMimeTypeByFileName strips the dot from a name's extension, looks it up in MimeTypes and falls
 * back to a generic binary type. DangerousExtensionTypes is keyed with the dot, so
 * Path.GetExtension output fits it as is. ImageToBase64Map is built once by CreateImageMap, when
 * the class is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Torletra.Util
{
    /// <summary>Tables by file extension: media types, attachment icons, extensions that are unsafe to open.</summary>
    public static class Lookups
    {
        /// <summary>Extension (lower case, no dot) to media type.</summary>
        public static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "pdf", "application/pdf" },
            { "doc", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xls", "application/vnd.ms-excel" },
            { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "ppt", "application/vnd.ms-powerpoint" },
            { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "jpg", "image/jpeg" },
            { "jpeg", "image/jpeg" },
            { "png", "image/png" },
            { "gif", "image/gif" },
            { "bmp", "image/bmp" },
            { "txt", "text/plain" },
            { "md", "text/markdown" },
            { "csv", "text/csv" },
            { "htm", "text/html" },
            { "html", "text/html" },
            { "xml", "application/xml" },
            { "json", "application/json" },
            { "zip", "application/zip" },
            { "eml", "message/rfc822" },
            { "msg", "application/vnd.ms-outlook" },
            { "tdf", "application/octet-stream" }
        };

        /// <summary>Extensions (with the dot) of files that run code when opened.</summary>
        public static readonly Dictionary<string, string> DangerousExtensionTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".exe", "application/x-msdownload" },
            { ".com", "application/x-msdownload" },
            { ".bat", "application/x-bat" },
            { ".cmd", "application/x-bat" },
            { ".msi", "application/x-msi" },
            { ".ps1", "text/plain" },
            { ".vbs", "text/vbscript" },
            { ".js", "text/javascript" },
            { ".jar", "application/java-archive" },
            { ".scr", "application/x-msdownload" },
            { ".lnk", "application/x-ms-shortcut" },
            { ".hta", "application/hta" }
        };

        /// <summary>The attachment-chip icon names (see AttachmentChipInfo.GetImageNameFromFileName) as base64 PNG.</summary>
        public static readonly Dictionary<string, string> ImageToBase64Map = CreateImageMap();

        public static string GetMimeTypeByFileName(string fileName)
        {
            // Trace: "Report.PDF" gives ".PDF", then "PDF", which the case-insensitive table maps
            // to application/pdf. A null or extensionless name gives an empty key.
            var extension = Path.GetExtension(fileName ?? string.Empty).TrimStart('.');
            // Any extension not listed, such as "gz" from "a.tar.gz", falls back to
            // application/octet-stream, so the method never returns null.
            return MimeTypes.TryGetValue(extension, out var mimeType) ? mimeType : "application/octet-stream";
        }

        private static Dictionary<string, string> CreateImageMap()
        {
            // A 16x16 transparent PNG stands for every icon.
            const string blankIcon = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAEklEQVR4nGNgGAWjYBSMAggAAAQQAAFVN1rQAAAAAElFTkSuQmCC";
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each of the nine base names gets a plain key and a "-protected" key, eighteen
            // entries in all, for example "pdf.png" and "pdf-protected.png".
            foreach (var name in new[] { "file", "pdf", "doc", "xls", "ppt", "image", "text", "zip", "email" })
            {
                // The indexer assigns rather than adds, so a repeated name would overwrite its
                // entry instead of throwing.
                map[name + ".png"] = blankIcon;
                map[name + "-protected.png"] = blankIcon;
            }
            return map;
        }
    }
}
