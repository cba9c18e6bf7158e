/*
 * Parses an HTML email into a fresh document and locates its protected-message container and its
 * remote-content links. Malformed head and body tags are repaired first, and the content is copied
 * into an empty html/head/body skeleton, which is stored as ParsedHtmlDocument. Pre blocks are
 * then regrouped: protected-message and search-token blocks split across several pre elements are
 * merged. The version, metadata and message-id blocks and the message blocks are moved into a
 * newly built container div, which is added to SecureEmailMessageHtmlNodes. Anchors whose href
 * carries a fragment are parsed into RemoteContentArchitectureLinkInfos, skipping duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Torletra.Helpers;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines.Filters.ParseHtml
{
    public class ParseSecureEmailMessagesFromHtml : IFilter<ParseHtmlMsg>
    {
        #region IFilter<ParseHtmlMsg>

        /// <summary>
        /// Results go into the message's ParsedHtmlDocument, SecureEmailMessageHtmlNodes and
        /// RemoteContentArchitectureLinkInfos; nothing is returned.
        /// </summary>
        public void Process(ParseHtmlMsg message)
        {
            message.ThrowIfNull(nameof(message));
            message.Html.ThrowIfNullOrEmpty("message.Html");

            var document = new HtmlDocument
                           {
                               OptionFixNestedTags = true,
                               OptionDefaultStreamEncoding = Encoding.UTF8
                           };
            document.LoadHtml(message.Html);
            // If there is no document node, the method exits here and ParsedHtmlDocument is left
            // unset.
            if (document.DocumentNode == null)
            {
                return;
            }

            // This must come before the head and body lookups below, so they see the repaired
            // structure and not misplaced tags.
            rebuildMalformedHeadAndBodyTags(document.DocumentNode);

            var parsedDocument = new HtmlDocument
                                 {
                                     OptionFixNestedTags = true,
                                     OptionDefaultStreamEncoding = Encoding.UTF8
                                 };
            // The skeleton guarantees exactly one head and one body to copy into, whatever the
            // source looked like.
            parsedDocument.LoadHtml("<html><head><title></title></head><body></body></html>");

            // copy head n' body
            var parsedHead = parsedDocument.DocumentNode.SelectSingleNode("//head");
            var parsedBody = parsedDocument.DocumentNode.SelectSingleNode("//body");
            var documentBody = document.DocumentNode.SelectSingleNode("//body");
            var documentHead = document.DocumentNode.SelectSingleNode("//head");
            if (documentHead != null)
            {
                parsedHead.CopyFrom(documentHead, true);
            }
            // Without a body in the source, the whole document node's content is copied into the
            // new body.
            parsedBody.CopyFrom(documentBody ?? document.DocumentNode, true);
            message.ParsedHtmlDocument = parsedDocument;

            var preNodes = parsedDocument.DocumentNode.SelectNodes("//pre");
            if (preNodes != null)
            {
                var matches = preNodes.Where(n => SecureEmailFormat.VERSION_REGEX.IsMatch(n.InnerText)).ToArray();
                // The rebuilt container is preferred. Only if it is null does the code fall back
                // to the second div ancestor of the first pre whose text matches the version
                // pattern.
                var secureContainerNode = rebuildSecureContainer(parsedDocument.DocumentNode) ?? matches?.FirstOrDefault()?.SelectSingleNode("./ancestor::div[2]"); // assume pre element is immediately nested inside a div inside the secure container div
                if (secureContainerNode != null)
                {
                    message.SecureEmailMessageHtmlNodes.Add(secureContainerNode);
                }
            }

            // remote content links
            var anchorNodes = parsedDocument.DocumentNode.SelectNodes("//a");
            if (anchorNodes != null)
            {
                foreach (var anchorNode in anchorNodes)
                {
                    var href = anchorNode.GetAttributeValue("href", string.Empty);
                    // IndexOf('#') > 0 needs a '#' after at least one character, so an href such
                    // as "#top" is skipped.
                    if (!string.IsNullOrEmpty(href) &&
                        href.IndexOf('#') > 0)
                    {
                        var rcaInfo = TdfUtils.ParseRemoteManifestUri(href);
                        // A link is added only if no stored entry has the same MetadataUri
                        // (case-insensitive); the first entry for each URI wins.
                        if (rcaInfo != null)
                            if (message.RemoteContentArchitectureLinkInfos.All(a =>
                                                                                   string.Compare(a.MetadataUri, rcaInfo.MetadataUri, StringComparison.OrdinalIgnoreCase) != 0))
                                message.RemoteContentArchitectureLinkInfos.Add(rcaInfo);
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns the new container div, or null when none of the version, metadata, message-id or
        /// remote-manifest anchor nodes can be found.
        /// </summary>
        private HtmlNode rebuildSecureContainer(HtmlNode documentNode)
        {
            // This pre list is captured before the merge steps below, and the version, metadata
            // and message-id searches later use this list.
            var preNodes = documentNode.SelectNodes("//pre");
            HtmlHelper.SanitizePreNodes(preNodes);
            rebuildMalformedSearchTokenNodes(documentNode);
            rebuildMalformedProtectedMessageNodes(documentNode);
            // The rebuild steps run in order, before the marker nodes are searched, so the
            // searches see merged blocks.
            convertBodyElementToDivIfNotARootElement(documentNode);

            // Selects the parent element of every text node containing the protected-message start
            // marker.
            var nodes = documentNode.SelectNodes("//text()[contains(., 'START PROTECTED MESSAGE')]/..");
            var messageNodes = new List<HtmlNode>();
            foreach (var node in nodes ?? Enumerable.Empty<HtmlNode>())
            {
                var preNode = node.AncestorsAndSelf().FirstOrDefault(n => string.Compare("pre", n.Name, StringComparison.OrdinalIgnoreCase) == 0);
                if (preNode == null) // some legit emails are sending text with \n embedded and the div inner text element retains the newlines. 
                {
                    // The element is renamed to pre and stripped of attributes, so every collected
                    // message node is a pre.
                    node.Name = "pre";
                    node.Attributes.RemoveAll();
                    preNode = node;
                }

                messageNodes.Add(preNode);
            }

            var rcaAnchorNodes = documentNode.SelectNodes("//a[contains(@href,'#')]");
            // Picks the first '#' anchor whose href passes tryParseRemoteManifestUri; null when
            // none does.
            var rcaAnchor = rcaAnchorNodes?.FirstOrDefault(anchor => tryParseRemoteManifestUri(anchor.GetAttributeValue("href", string.Empty)));

            var versionNodes = preNodes.Where(n => SecureEmailFormat.VERSION_REGEX.IsMatch(n.InnerText)).ToList();
            var metadataNodes = preNodes.Where(n => SecureEmailFormat.METEDATA_REGEX.IsMatch(n.InnerText)).ToList();
            var messageIdNodes = preNodes.Where(n => SecureEmailFormat.MESSAGEID_REGEX.IsMatch(n.InnerText)).ToList();

            var searchTokenNodes = documentNode.SelectNodes("//text()[contains(., 'START TORLETRA SEARCH TOKENS')]/..");

            // Missing nodes are passed as null and ignored by the pairwise overload, so the
            // ancestor covers whichever of the four exist.
            var commonAncestor = getCommonAncestor(versionNodes.FirstOrDefault(), metadataNodes.FirstOrDefault(), messageIdNodes.FirstOrDefault(), rcaAnchor);
            if (commonAncestor == null)
            {
                return null;
            }

            // Every matching version, message-id, metadata and search-token node is moved, not
            // just the first one used for the ancestor.
            var metadataNodesRemoved = new List<HtmlNode>();
            if (versionNodes != null)
                metadataNodesRemoved.AddRange(versionNodes);
            if (messageIdNodes != null)
                metadataNodesRemoved.AddRange(messageIdNodes);
            if (metadataNodes != null)
                metadataNodesRemoved.AddRange(metadataNodes);
            if (searchTokenNodes != null)
                metadataNodesRemoved.AddRange(searchTokenNodes);

            // build new container div from template and nodes
            var containerDiv = HtmlNode.CreateNode("<div class=\"containerDiv\"></div>");
            var templateDiv = HtmlNode.CreateNode("<div class=\"templateDiv\"></div>");
            // The metadata and message divs use 1px white text, so their moved content stays in
            // the document while barely visible.
            var metadataDiv = HtmlNode.CreateNode("<div class=\"metadataDiv\" style=\"line-height: 1px; font-size: 1px; color: rgb(255, 255, 255);\"></div>");
            var messageDiv = HtmlNode.CreateNode("<div class=\"messageDiv\" style=\"line-height: 1px; font-size: 1px; color: rgb(255, 255, 255);\"></div>");
            containerDiv.AppendChild(templateDiv);
            containerDiv.AppendChild(metadataDiv);
            containerDiv.AppendChild(messageDiv);
            metadataNodesRemoved.ForEach(n =>
                                         {
                                             // Each node is detached from its old parent before
                                             // being appended, so it ends up only in the new div.
                                             n.Remove();
                                             metadataDiv.AppendChild(n);
                                         });
            messageNodes.ForEach(n =>
                                 {
                                     n.Remove();
                                     messageDiv.AppendChild(n);
                                 });

            // Picks the ancestor's direct child that contains the remote-manifest anchor. When
            // rcaAnchor is null, no child matches and the else branch runs.
            HtmlNode parent = commonAncestor?.ChildNodes.Where(c => c.Descendants().Contains(rcaAnchor)).FirstOrDefault();
            if (parent != null)
            {
                // A deep copy of that child goes into the template div, and the container takes
                // the child's place in the tree.
                var clonedParent = parent.CloneNode(true);
                templateDiv.AppendChild(clonedParent);
                commonAncestor.ReplaceChild(containerDiv, parent);
                parent.Remove();
            }
            else
            {
                // Without an anchor-bearing child, the container is attached under the common
                // ancestor.
                commonAncestor.MoveChild(containerDiv);
            }

            return containerDiv;
        }

        /// <summary>
        /// HTML AgilityPack does a poor job of handling malformed <body> and <head> tags, which often moves content and messes
        /// with protected content. This code fixes that problem so the containing function can copy to a new document.
        /// </summary>
        /// <param name="documentNode"></param>
        private void rebuildMalformedHeadAndBodyTags(HtmlNode documentNode)
        {
            // Repair runs only if some head or body is not a direct child of an html element.
            // Otherwise the document is left untouched.
            HtmlNode[] headNodes = documentNode.SelectNodes("//head")?.ToArray() ?? Array.Empty<HtmlNode>();
            HtmlNode[] bodyNodes = documentNode.SelectNodes("//body")?.ToArray() ?? Array.Empty<HtmlNode>();
            if (headNodes.Any(n => n.ParentNode?.Name?.Equals("html", StringComparison.OrdinalIgnoreCase) != true)
                || bodyNodes.Any(n => n.ParentNode?.Name?.Equals("html", StringComparison.OrdinalIgnoreCase) != true))
            {
                // re-write the document in question and retain any head and body tags for copying later when creating the new doc
                var newdoc = HtmlNode.CreateNode("<html></html>");
                var newhead = HtmlNode.CreateNode("<head></head>");
                var newbody = HtmlNode.CreateNode("<body></body>");
                newdoc.AppendChild(newhead);
                newdoc.AppendChild(newbody);
                foreach (var headNode in headNodes)
                {
                    // Every head's content is copied into the single new head, and each head is
                    // then removed from the source.
                    newhead.CopyFrom(headNode, true);
                    headNode.Remove();
                }

                foreach (var bodyNode in bodyNodes)
                {
                    // Body elements that are neither at the document root nor directly under html
                    // are renamed to div, so their content stays inline.
                    if (bodyNode == null || (bodyNode.ParentNode != documentNode && bodyNode.ParentNode?.Name?.Equals("html", StringComparison.OrdinalIgnoreCase) != true))
                    {
                        // convert any body nodes we find that aren't under html or at the root to div
                        bodyNode.Name = "div";
                    }
                }

                // "/body" matches only a body at the document root; without one, the document
                // node's first child is copied into the new body.
                var xb = documentNode.SelectSingleNode("/body");
                if (xb != null)
                {
                    newbody.CopyFrom(xb, true);
                }
                else
                {
                    newbody.CopyFrom(documentNode.FirstChild, true);
                }

                var newStyles = newdoc.SelectNodes("//style"); // work around Gmail mangles style elements
                foreach (var newStyle in newStyles ?? Enumerable.Empty<HtmlNode>())
                {
                    // Decodes HTML entities inside style text in the rebuilt document.
                    newStyle.InnerHtml = WebUtility.HtmlDecode(newStyle.InnerHtml);
                }

                // The repaired html tree replaces all of the document node's previous children.
                documentNode.RemoveAllChildren();
                documentNode.AppendChild(newdoc);
            }
        }

        /// <summary>
        /// From time to time a stray <![CDATA token will show up inline the SearchTokenData. This cleans those up.
        /// </summary>
        /// <param name="documentNode"></param>
        private void rebuildMalformedSearchTokenNodes(HtmlNode documentNode)
        {
            // Matches text nodes that hold the search-token start marker but not the end marker,
            // meaning the token block continues in later siblings.
            var searchTokenTextNodes = documentNode.SelectNodes("//text()[contains(., 'START TORLETRA SEARCH TOKENS') and not(contains(., 'END TORLETRA SEARCH TOKENS'))]") ?? Enumerable.Empty<HtmlNode>();
            var stringBuilder = new StringBuilder();
            var removeNodes = new List<HtmlNode>();
            foreach (var textNode in searchTokenTextNodes)
            {
                stringBuilder.Clear();
                stringBuilder.Append(textNode.InnerText);

                var preNode = textNode.AncestorsAndSelf().FirstOrDefault(a => a.Name == "pre");
                if (preNode == null)
                {
                    continue;
                }

                // Walks forward through sibling pre and text nodes, gathering the rest of the
                // block until the end marker is found or a node of another kind appears.
                var nextSearchTextNode = preNode?.NextSibling; // PreNode is supposed to start with a token header
                while (nextSearchTextNode != null && nextSearchTextNode.Name is "pre" or "#text")
                {
                    var searchTextNodeInnerText = nextSearchTextNode.InnerText;
                    if (nextSearchTextNode is { Name: "#text" })
                    {
                        // Check if we've encountered a dribble of whitespace or bogus text to prevent accumulation of junk.
                        if (string.IsNullOrWhiteSpace(Regex.Replace(Regex.Replace(WebUtility.HtmlDecode(searchTextNodeInnerText), "[\\r\\n\\t]+", ""), "[\\xc2\\xa0 ]{2,}", " ")))

                        {
                            removeNodes.Add(nextSearchTextNode);
                        }
                    }
                    else if (SecureEmailFormat.SEARCHTOKEN_DATA.IsMatch(searchTextNodeInnerText))
                    {
                        // Token data is joined with a single space. A pre matching neither pattern
                        // is skipped but does not stop the walk.
                        stringBuilder.Append(' ').Append(searchTextNodeInnerText);
                        removeNodes.Add(nextSearchTextNode);
                    }
                    else if (searchTextNodeInnerText.IndexOf("END TORLETRA SEARCH TOKENS", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        stringBuilder.Append(' ').Append(searchTextNodeInnerText);
                        removeNodes.Add(nextSearchTextNode);
                        break;
                    }
                    nextSearchTextNode = nextSearchTextNode?.NextSibling;
                }
                
                string searchTokenNodeInnerText = stringBuilder.ToString();
                // Changes apply only if the joined text forms a complete token block. Otherwise
                // the text node and its siblings stay as they were.
                if (SecureEmailFormat.SEARCHTOKEN_REGEX.IsMatch(searchTokenNodeInnerText))
                {
                    textNode.InnerHtml = searchTokenNodeInnerText;
                    HtmlHelper.SanitizePreNode(textNode);
                    removeNodes.ForEach(n => n.Remove());
                }
            }
        }

        /// <summary>
        /// These emails come in malformed where the base64 encoded data btw START and END PROTECTED MESSAGE spans multiple pre
        /// tags. Combine pre nodes if detected.
        /// </summary>
        /// <param name="documentNode"></param>
        private void rebuildMalformedProtectedMessageNodes(HtmlNode documentNode)
        {
            // Matches text nodes holding the protected-message start marker without its end
            // marker.
            var nodes = documentNode.SelectNodes("//text()[contains(., 'START PROTECTED MESSAGE') and not(contains(., 'END PROTECTED MESSAGE'))]") ?? Enumerable.Empty<HtmlNode>();
            var stringBuilder = new StringBuilder();
            var removeNodes = new List<HtmlNode>();
            foreach (var node in nodes)
            {
                stringBuilder.Clear();
                stringBuilder.Append(node.InnerText);

                var preNode = node.AncestorsAndSelf().FirstOrDefault(a => a.Name == "pre");

                if (preNode != null)
                {
                    var nextSibling = preNode?.NextSibling;
                    // Only directly following pre siblings are gathered. The first sibling that is
                    // not a pre, such as a whitespace text node, stops the walk.
                    while (nextSibling != null && nextSibling.Name == "pre")
                    {
                        var text = nextSibling.InnerText;
                        if (SecureEmailFormat.BASE64_DATA.IsMatch(text))
                        {
                            // Base64 fragments are concatenated with no separator, so the encoded
                            // data stays contiguous.
                            stringBuilder.Append(text);
                            removeNodes.Add(nextSibling);
                        }
                        else if (text.IndexOf("END PROTECTED MESSAGE", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            stringBuilder.Append(text);
                            removeNodes.Add(nextSibling);
                            break;
                        }

                        nextSibling = nextSibling?.NextSibling;
                    }

                    var messageNodeInnerText = stringBuilder.ToString();
                    // Nodes are merged only when the combined text matches the full message
                    // pattern.
                    if (SecureEmailFormat.MESSAGE_REGEX.IsMatch(messageNodeInnerText))
                    {
                        node.InnerHtml = messageNodeInnerText;
                        removeNodes.ForEach(n => n.Remove());
                    }
                }
            }
        }

        /// <summary>
        /// Renames every body element whose parent is not html to div. This runs after the
        /// head/body repair, on the rebuilt document.
        /// </summary>
        private void convertBodyElementToDivIfNotARootElement(HtmlNode documentNode)
        {
            // the html agility pack poorly handles some edge cases where body tag is at the root and open. this would break everything. So the next bit fixes that scenario and ensures we don't end up with a real malformed email
            var bodyNodes = documentNode?.SelectNodes("//body");
            if (bodyNodes?.Count > 0)
            {
                foreach (var bodyNode in bodyNodes)
                {
                    // convert any htmlnodes we find that aren't under html to div
                    if (bodyNode == null || (bodyNode.ParentNode?.Name?.Equals("html", StringComparison.OrdinalIgnoreCase) != true))
                    {
                        bodyNode.Name = "div";
                    }
                }
            }
        }

        /// <summary>
        /// Folds the nodes pairwise from left to right. A single node is returned as is, and null
        /// entries are skipped by the pairwise overload.
        /// </summary>
        private HtmlNode getCommonAncestor(params HtmlNode[] nodes)
        {
            if (nodes == null)
            {
                return null;
            }

            if (nodes.Length == 1)
            {
                return nodes[0];
            }

            var first = nodes[0];
            for (int i = 1; i < nodes.Length; i++)
            {
                first = getCommonAncestor(first, nodes[i]);
            }

            return first;
        }

        /// <summary>
        /// Compares the two nodes' XPath strings. If either node is null, the other one is
        /// returned.
        /// </summary>
        private HtmlNode getCommonAncestor(HtmlNode node1, HtmlNode node2)
        {
            if (node1 == null)
            {
                return node2;
            }

            if (node2 == null)
            {
                return node1;
            }

            var xpath1 = node1?.XPath;
            var xpath2 = node2?.XPath;

            if (!(xpath1?.Length > 0) || !(xpath2?.Length > 0))
                return null;

            string commonXpath;
            var sb = new StringBuilder();
            // Takes the longest common character prefix. For "/html[1]/body[1]/div[2]/pre[1]" and
            // "/html[1]/body[1]/div[2]/pre[3]" the prefix is "/html[1]/body[1]/div[2]/pre[".
            int min = xpath1.Length > xpath2.Length ? xpath2.Length : xpath1.Length;
            for (int i = 0; i < min; i++)
            {
                var ch = xpath1[i];
                if (xpath2[i] == ch)
                    sb.Append(ch);
                else
                {
                    break;
                }
            }

            commonXpath = sb.ToString();
            // Trimming back to the last ']' gives "/html[1]/body[1]/div[2]", and that div is then
            // looked up among node1's ancestors. With no ']' in the prefix, the result is null.
            var l = commonXpath?.LastIndexOf(']');
            if (l >= 0)
            {
                commonXpath = commonXpath.Substring(0, l.Value + 1);

                return node1?.AncestorsAndSelf()?.FirstOrDefault(n => n.XPath.Equals(commonXpath, StringComparison.OrdinalIgnoreCase));
            }
            else
                return null;
        }

        /// <summary>
        /// Accepts an href whose fragment holds query-style parameters. It needs "d" as a
        /// well-formed absolute URI and "dk" as base64 decoding to 32 bytes. "di" is optional, but
        /// if present it must decode to 16 bytes. Any exception yields false.
        /// </summary>
        private bool tryParseRemoteManifestUri(string remoteManifestUri)
        {
            try
            {
                // HTML entities are decoded first, then URL escapes, so an href such as
                // "&amp;"-escaped separators still parses.
                var uri = new Uri(WebUtility.UrlDecode(WebUtility.HtmlDecode(remoteManifestUri)));
                var queryParams = System.Web.HttpUtility.ParseQueryString(uri.Fragment.TrimStart('#'));
                var remoteManifestPath = queryParams["d"];
                if (remoteManifestPath == null)
                {
                    return false;
                }

                var base64KeySig = queryParams["dk"];
                if (base64KeySig == null)
                {
                    return false;
                }

                if (!Uri.IsWellFormedUriString(remoteManifestPath, UriKind.Absolute))
                {
                    return false;
                }

                // Decoding can turn '+' into a space; putting '+' back restores the base64 text
                // before conversion.
                base64KeySig = base64KeySig.Replace(' ', '+');
                if (!tryConvertFromBase64String(base64KeySig, out var keySigBytes))
                {
                    return false;
                }

                if (keySigBytes.Length != 32)
                {
                    return false;
                }

                var base64Di = queryParams["di"];
                if (base64Di != null)
                {
                    base64Di = base64Di.Replace(' ', '+');
                    if (!tryConvertFromBase64String(base64Di, out var diBytes))
                    {
                        return false;
                    }

                    if (diBytes.Length != 16)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps Convert.FromBase64String: returns false with bytes set to null on any exception.
        /// </summary>
        bool tryConvertFromBase64String(string base64, out byte[] bytes)
        {
            bytes = null;
            try
            {
                bytes = Convert.FromBase64String(base64);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
