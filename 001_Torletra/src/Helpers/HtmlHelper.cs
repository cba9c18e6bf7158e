using System.Net;
using HtmlAgilityPack;

namespace Torletra.Helpers
{
    /// <summary>Mends the pre blocks of a secure container that mail clients have reformatted.</summary>
    public static class HtmlHelper
    {
        public static void SanitizePreNodes(HtmlNodeCollection preNodes)
        {
            if (preNodes == null) return;
            foreach (var preNode in preNodes)
                SanitizePreNode(preNode);
        }

        /// <summary>Replaces the node's markup by its plain text: tags dropped, entities decoded, no-break spaces as spaces, trimmed.</summary>
        public static void SanitizePreNode(HtmlNode preNode)
        {
            if (preNode == null) return;
            var text = WebUtility.HtmlDecode(preNode.InnerText).Replace('\u00a0', ' ').Trim();
            if (preNode is HtmlTextNode textNode)
                textNode.Text = HtmlDocument.HtmlEncode(text);
            else
                preNode.InnerHtml = HtmlDocument.HtmlEncode(text);
        }
    }
}
