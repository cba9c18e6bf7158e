/*
 * Removes script-capable elements and attributes from ParsedHtmlDocument; the step is skipped when
 * there is no document or document node.
 */
using System.Linq;
using HtmlAgilityPack;
using Torletra.Pipelines.Filters.ParseHtml;
using Torletra.Pipelines.Messages;

namespace Torletra.Pipelines.Filters.ParseHtml
{
    public class StripInvalidOrDangerousHtmlTags : IFilter<ParseHtmlMsg>
    {
        public void Process(ParseHtmlMsg message)
        {
            if (message.ParsedHtmlDocument != null)
            {
                if (message.ParsedHtmlDocument.DocumentNode != null)
                {
                    StripActiveContent(message.ParsedHtmlDocument.DocumentNode);
                }
            }
        }

        /// <summary>Removes scripts, frames, objects, event-handler attributes and script-scheme links under the node.</summary>
        internal static void StripActiveContent(HtmlNode root)
        {
            // The descendants are snapshotted into a list, so removing nodes does not change the
            // collection being iterated.
            var nodes = root.Descendants().ToList();
            nodes.Where(n => n.Name == "script" || n.Name == "iframe" || n.Name == "frame" || n.Name == "frameset" || n.Name == "object" || n.Name == "embed" || n.Name == "applet").ToList().ForEach(n => n.Remove());
            // Attributes are gathered into lists before removal, so each element's attribute
            // collection is not modified while it is being enumerated.
            nodes.SelectMany(n => n.Attributes.Where(IsDangerousAttribute).ToList()).ToList().ForEach(a => a.Remove());
        }

        private static bool IsDangerousAttribute(HtmlAttribute attribute)
        {
            var lowerName = (attribute.Name ?? "").ToLowerInvariant();
            // Entities are decoded and whitespace and control characters removed before comparing,
            // so "java&#x09;script:" compacts to "javascript:".
            var compact = new string(HtmlEntity.DeEntitize(attribute.Value ?? "").Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray()).ToLowerInvariant();
            // Any attribute name starting with "on" is removed, whatever its value.
            return lowerName.StartsWith("on") || compact.StartsWith("javascript:") || compact.StartsWith("vbscript:");
        }
    }
}
