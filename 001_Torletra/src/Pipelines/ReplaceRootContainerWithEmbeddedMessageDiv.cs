/*
 * Replaces the first parsed secure container's HTML node with an empty div that references its
 * root message by id. The root message is the one whose TDF policy UUID matches the container's
 * RootMessageUUID, compared case-insensitively.
 */
using HtmlAgilityPack;
using System;
using System.Linq;
using System.Threading.Tasks;
using Torletra.PfpService.Controller;
using Torletra.Pipelines.Filters;
using Torletra.Pipelines.Messages;

namespace Torletra.Pipelines
{
    public class ReplaceRootContainerWithEmbeddedMessageDiv : IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        public async Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            if (msg.LastException != null) return;
            var container = msg.ParseHtmlMsg.SecureMessageContainers.FirstOrDefault();
            if (container != null)
            {
                var rootSecureMessage = container.SecureMessages.FirstOrDefault(m => string.Compare(m.Tdf.PolicyUUID, container.RootMessageUUID, StringComparison.OrdinalIgnoreCase) == 0);
                HtmlNode referenceContainerDiv = null;
                // The message id is concatenated directly into the data-message-id attribute.
                if(rootSecureMessage != null) referenceContainerDiv = HtmlNode.CreateNode("<div class=\"torletra-embedded-secure-message\" data-message-id=\"" + rootSecureMessage.MessageId + "\"></div>");

                var originalContainerNode = container.HtmlNode;
                var parentDiv = originalContainerNode?.ParentNode;
                if (parentDiv != null)
                {
                    // The node is swapped only when both a root message and a parent node exist.
                    // Otherwise the HTML is left as parsed.
                    if (referenceContainerDiv != null)
                    {
                        // Inserting before removing keeps the new div at the original node's
                        // position among its siblings.
                        parentDiv.InsertBefore(referenceContainerDiv, originalContainerNode);
                        originalContainerNode.Remove();
                    }
                }
            }
        }
    }
}
