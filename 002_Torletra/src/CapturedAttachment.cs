using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Torletra.Helpers;
using Torletra.Models;
using Torletra.PfpService.Controller;

namespace Torletra
{
    /// <summary>
    /// An attachment of a mail being sent, detached from the live Outlook item.
    /// </summary>
    [Serializable]
    public class CapturedAttachment
    {
        /// <summary>The sanitized file name.</summary>
        public string FileName;

        /// <summary>The file name as Outlook gives it.</summary>
        public string RawFileName;

        /// <summary>The attachment type (OlAttachmentType).</summary>
        public int Type;

        public byte[] Data;

        /// <summary>The content id of an image shown inline in the body.</summary>
        public string ContentId;

        /// <summary>
        /// The chip of a protected file being attached again: the stub file names the file, its
        /// policy and its preview link, so the protected original goes on as it is.
        /// </summary>
        public Task<AttachmentChipInfo> GetPfpAttachmentChipInfoAsync(CancellationToken token)
        {
            return Task.Run(() =>
            {
                var document = new HtmlDocument();
                document.LoadHtml(Encoding.UTF8.GetString(Data ?? new byte[0]));
                var container = document.DocumentNode.SelectSingleNode($"//*[@{PfpFileConst.DATA_POLICY_UUID}]")
                                ?? throw new FormatException($"{RawFileName} is not a protected file.");
                var link = document.GetElementbyId(PfpFileConst.INPUT_ELEMENT_ID);
                var policyId = container.GetAttributeValue(PfpFileConst.DATA_POLICY_UUID, string.Empty);

                return new AttachmentChipInfo
                {
                    FileName = HtmlEntity.DeEntitize(link?.InnerText ?? container.GetAttributeValue(PfpFileConst.DATA_NAME, RawFileName)),
                    FileSize = Data.LongLength,
                    TdoIdentifier = policyId,
                    IsPfpAttachment = true,
                    PfpPreviewLink = new PfpPreviewLink
                    {
                        SourceUrl = HtmlEntity.DeEntitize(link?.GetAttributeValue("href", string.Empty) ?? string.Empty),
                        ContractUrl = TorletraServiceUris.AcmUri + $"api/policies/{policyId}/contract"
                    }
                };
            }, token);
        }
    }
}
