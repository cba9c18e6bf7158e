using System.IO;
using HtmlAgilityPack;

namespace Torletra.Util
{
    /// <summary>
    /// The output is a single line, because blocks are separated by spaces, not newlines.
    /// </summary>
    public static class HtmlUtils
    {
        /// <summary>
        /// Converts html to plaintext.
        /// </summary>
        /// <param name="html">The html you want to translate to plaintext</param>
        /// <returns>The plain text translation of the html provided.</returns>
        public static string HtmlToText(string html)
        {
            var htmlDoc = new HtmlDocument { OptionFixNestedTags = true };

            htmlDoc.LoadHtml(html);

            var sw = new StringWriter();
            ConvertTo(htmlDoc.DocumentNode, sw);
            sw.Flush();

            return sw.ToString();
        }

        private static void ConvertContentTo(HtmlNode node, TextWriter outText)
        {
            foreach (var subnode in node.ChildNodes)
            {
                ConvertTo(subnode, outText);
            }
        }

        private static void ConvertTo(HtmlNode node, TextWriter outText)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    // don't output comments
                    break;

                case HtmlNodeType.Document:
                    ConvertContentTo(node, outText);
                    break;

                case HtmlNodeType.Text:
                    {
                        // script and style must not be output
                        var parentName = node.ParentNode.Name;

                        // Text directly inside script or style is dropped.
                        if ((parentName == "script") || (parentName == "style"))
                        {
                            return;
                        }

                        // get text
                        var html = ((HtmlTextNode)node).Text;

                        // is it in fact a special closing node output as text?
                        if (HtmlNode.IsOverlappedClosingElement(html))
                            return;

                        // check the text is meaningfull and not a bunch of empty chars
                        if (html.Trim().Length > 0)
                        {
                            // Entities are decoded on output, so "a &amp; b" is written as "a &
                            // b".
                            outText.Write(HtmlEntity.DeEntitize(html));
                        }

                        break;
                    }

                case HtmlNodeType.Element:
                    {
                        switch (node.Name)
                        {
                            case "p":
                            case "address":
                            case "article":
                            case "aside":
                            case "blockquote":
                            case "div":
                            case "dd":
                            case "dt":
                            case "fieldset":
                            case "figcaption":
                            case "figure":
                            case "footer":
                            case "form":
                            case "h1":
                            case "h2":
                            case "h3":
                            case "h4":
                            case "h5":
                            case "h6":
                            case "header":
                            case "pre":
                            case "br":
                            case "li":
                            case "noscript":
                            case "td":
                            case "th":
                                // Need to add an empty space before moving to next node - to represent the html break into that space.
                                outText.Write(" ");
                                break;
                        }

                        if (node.HasChildNodes)
                        {
                            ConvertContentTo(node, outText);
                        }
                        break;
                    }
            }
        }
    }
}
