using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.Util;

namespace Torletra.Helpers
{
    /// <summary>
    /// Protected files: a managed attachment reaches a non-owner as a ".tdf.html" stub that links
    /// to its online preview, and such a stub attached again stands for the protected original.
    /// </summary>
    public static class PersistentFileProtectionHelper
    {
        public const string PfpFileSuffix = ".tdf.html";

        public static bool IsPfpFileName(string fileName) =>
            fileName?.EndsWith(PfpFileSuffix, StringComparison.OrdinalIgnoreCase) == true;

        /// <summary>A managed contract keeps the file protected wherever it goes.</summary>
        public static bool IsPfp(TDFv2 tdf) => tdf?.Contract?.IsManaged == true;

        /// <summary>
        /// The TDF a re-attached stub's chip stands for. The chip's preview link is the original
        /// mail's link, which the reading side loads with the mail's other links: the original
        /// file's manifest (key access, payload link) is taken from there, by the stub's policy.
        /// Without it, only the chip's file, policy and preview link.
        /// </summary>
        public static TDFv2 GenerateTdf(AttachmentChipMetaData reattached, IEnumerable<TDFv2> remoteContentLinkTdfs)
        {
            if (reattached == null) return null;
            var original = remoteContentLinkTdfs?.SelectMany(t => t.Attachments)
                .FirstOrDefault(a => string.Equals(a.PolicyUUID, reattached.TdoId, StringComparison.OrdinalIgnoreCase));
            return original == null ? new ReattachedTdf(reattached) : new ReattachedTdf(reattached, original);
        }

        /// <summary>
        /// A re-attached file keeps the preview link its stub named; another protected
        /// attachment is previewed from the secure reader, by policy and attachment.
        /// </summary>
        public static string GeneratePreviewLinkUrl(TDFv2 tdf, UserSettingsOutlook userSettings)
        {
            if (tdf is ReattachedTdf reattached) return reattached.PreviewLink;
            var manifest = tdf.RcaInfo?.RemoteManifestUri;
            return !string.IsNullOrEmpty(manifest)
                ? $"{WebUtility.HtmlDecode(manifest)}&a={tdf.Identifier}"
                : $"{TorletraServiceUris.GetRcaLinksUri(userSettings)}?p={tdf.PolicyUUID}&a={tdf.Identifier}";
        }

        private class ReattachedTdf : TDFv2
        {
            public ReattachedTdf(AttachmentChipMetaData chip)
            {
                PolicyUUID = chip.TdoId;
                PreviewLink = chip.PfpPreviewLink;
                SetReferenceValuePayload(chip.FileName, chip.PfpPreviewLink, Lookups.GetMimeTypeByFileName(chip.FileName));
            }

            public ReattachedTdf(AttachmentChipMetaData chip, TDFv2 original) : base(original.SerializeToString())
            {
                PreviewLink = chip.PfpPreviewLink;
                RcaInfo = original.RcaInfo;
            }

            public string PreviewLink { get; }
        }
    }
}
