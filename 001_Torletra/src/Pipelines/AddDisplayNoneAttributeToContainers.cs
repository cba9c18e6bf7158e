using HtmlAgilityPack;
using Torletra.Pipelines.Filters;
using Torletra.Pipelines.Messages;
using Torletra.Properties;

namespace Torletra.Pipelines
{
  /// <summary>
  /// Iterate through all nested Secure Message containers.  Prepend a static notice to each container and add [style="display:none"] to every element that follows it.
  /// This prevents the message content from displaying after the "This message is protected" after it has been passed through Torletra Java Script processing.
  /// </summary>
  public class AddDisplayNoneAttributeToContainers : IFilter<ParseHtmlMsg>
  {
    public void Process(ParseHtmlMsg msg)
    {
      // Null or empty container lists leave the document untouched, so no stylesheet is injected
      // into messages that have no secure containers.
      if (msg.SecureMessageContainers != null && msg.SecureMessageContainers.Count > 0)
      {
        // Our Secure Message service requires that the CSS be in the "head" element in order to work correctly on sent Secure Messages.
        HtmlNode headNode = msg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("/html/head");
        // Without a head element the stylesheet is skipped, but the notice and hidden styling
        // below are still applied.
        if (headNode != null)
        {
          HtmlNode secureMessageCss = msg.ParsedHtmlDocument.CreateElement("style");
          secureMessageCss.InnerHtml = ResourcesApis.secureMessage;
          headNode.AppendChild(secureMessageCss);
        }

        foreach (SecureMessageContainer container in msg.SecureMessageContainers)
        {
          // Add a non-styled element to be displayed to end-users should they
          // have JavaScript disabled, or do not have Torletra JavaScript installed.
          if (container.HtmlNode != null)
          {
            HtmlNode noScriptNode =
                HtmlNode.CreateNode(
                    "<div class=\"torletra-nested-secure-message-static\"><div class=\"torletra-nested-secure-message-icon\"></div><div class=\"torletra-nested-secure-message-text-default\">This is a secure message chain, protected by Torletra.</div></div>");

            container.HtmlNode.PrependChild(noScriptNode);
            // The notice is now the first child, so walking its siblings visits every original
            // child of the container and never the notice itself.
            for (HtmlNode currentNode = noScriptNode.NextSibling; currentNode != null; currentNode = currentNode.NextSibling)
            {
              // Each element inside the original content is hidden too, not only the top-level
              // siblings, so descendants stay hidden however they are later moved.
              foreach (HtmlNode element in currentNode.DescendantsAndSelf())
              {
                if (element.NodeType == HtmlNodeType.Element)
                {
                  var previousStyleValue = element.GetAttributeValue("style", null);
                  // An existing style gets "; " before the new rule. For example "color:red"
                  // becomes "color:red; display:none", while an element with no style gets just
                  // "display:none".
                  var separator = previousStyleValue == null ? null : "; ";
                  element.SetAttributeValue("style", previousStyleValue + separator + "display:none");
                }
              }
            }
          }
        }
      }
    }
  }
}
