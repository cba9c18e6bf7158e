/*
 * Collects policy UUIDs from reattached PFP attachments and from the first parsed secure
 * container, then asks the ACM service, using the sender's settings, to forward them to the
 * message's SMTP addresses. Both lists are deduplicated case-insensitively, and the call is made
 * only when each list has at least one entry. Failures are logged and stored in LastException.
 */
using log4net;
using System;
using System.Linq;
using System.Threading.Tasks;
using MiteRen.v2.Data;
using Torletra.Pipelines.Filters;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.PfpService.Controller;
using Torletra.Services;
using Torletra.Util;

namespace Torletra.Pipelines
{
    public class PerformOwnerForwarding
        : IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        public async Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            if (msg.LastException != null) return;

            try
            {
                var policyIds = new System.Collections.Generic.List<string>();
                
                // When AttachmentChipInfos is null, the null-conditional chain falls back to an
                // empty sequence. Each PFP attachment's contract URL is reduced to its UUID by
                // GetUuidFromRemoteKeyUri.
                var pfpReattachmentPolicyIds = msg.AttachmentChipInfos
                      ?.Where(a => a.IsPfpAttachment)?.Select(p => p.PfpPreviewLink.ContractUrl)?.Select(Torletra.Util.TdfUtils.GetUuidFromRemoteKeyUri)
                      ?? Enumerable.Empty<string>();
                policyIds.AddRange(pfpReattachmentPolicyIds);

                // Only the first container is considered. ParseHtmlMsg is filled by the parse
                // filter, which is registered earlier in the pipeline.
                var container = msg.ParseHtmlMsg.SecureMessageContainers.FirstOrDefault();
                if (container?.SecureMessages?.Count > 0)
                {
                    // Messages with no TDF or an empty PolicyUUID are skipped.
                    policyIds.AddRange(container.SecureMessages.Where(sm => !string.IsNullOrEmpty(sm?.Tdf?.PolicyUUID)).Select(sm => sm.Tdf.PolicyUUID));
                }

                var authorizedUsers = msg.SmtpAddresses?.Distinct(StringComparer.OrdinalIgnoreCase)?.ToList() ?? Enumerable.Empty<string>().ToList();
                // Example: "ABC" followed by "abc" collapses to the single entry "ABC", because
                // Distinct keeps the first occurrence.
                policyIds = policyIds.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

                if (policyIds.Count > 0 && authorizedUsers.Count > 0)
                {
                    var forward = new Forward { AuthorizedUsers = authorizedUsers, Uuids = policyIds };
                    var acm = new AcmService(msg.SenderUserSetting);
                    await acm.ForwardPolicies(forward);
                }
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Error("ForwardPoliciesFailed", ex);
                msg.LastException = ex;
            }
        }
    }
}
