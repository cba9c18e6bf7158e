using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using Torletra.Pipelines.Filters;
using Torletra.Pipelines.Messages;
using HtmlAgilityPack;
using Torletra.Util;
using Torletra.Json.Outlook;
using Newtonsoft.Json;

namespace Torletra.Pipelines.Filters.ParseHtml
{
    public class CreateSecureMessageContainersFromHtmlNodes : IFilter<ParseHtmlMsg>
    {
        public void Process(ParseHtmlMsg message)
        {
            message.ThrowIfNull("message");
            message.SecureEmailMessageHtmlNodes.ThrowIfNull("message.SecureEmailMessageHtmlNodes");          

            foreach(var node in message.SecureEmailMessageHtmlNodes)
            {
                var messageContainer = new SecureMessageContainer();
                
                // This buffer collects text from consecutive blocks that fail the payload regex on
                // their own. It is scoped per node, so fragments never join across e-mails.
                StringBuilder invalidMessages = new StringBuilder();

                // SelectNodes returns null, not an empty list, when nothing matches, hence the
                // null check.
                var preTagNodes = node.SelectNodes(".//pre");

                if(preTagNodes != null)
                {
                    foreach(var preNode in preTagNodes)
                    {
                        Match match = null;
                        var innerText = preNode.InnerText;

                        // The first version and message ID found win; later blocks that repeat
                        // them fall through to the metadata and payload checks.
                        if(string.IsNullOrEmpty(messageContainer.Version))
                        { 
                            match = SecureEmailFormatVersion_1_2_0_Regexs.VERSION_REGEX.Match(innerText);
                            if(match.Success)
                                messageContainer.Version = match.Groups[1].Value;
                        }

                        // Each block is tested as at most one kind: once a regex has matched, the
                        // later kinds are skipped. A version line is never also read as a message
                        // ID.
                        if((match == null || !match.Success) && string.IsNullOrEmpty(messageContainer.RootMessageUUID))
                        {
                            match = SecureEmailFormatVersion_1_2_0_Regexs.MESSAGEID_REGEX.Match(innerText);
                            if(match.Success)
                                messageContainer.RootMessageUUID = match.Groups[1].Value.ToLower();
                        }

                        if(match == null || !match.Success)
                        { 
                            match = SecureEmailFormatVersion_1_2_0_Regexs.METEDATA_REGEX.Match(innerText);
                            if(match.Success)
                            {
                                string base64Metadata = match.Groups[1].Value;
                                // Convert.FromBase64String throws a FormatException on malformed
                                // input and JsonConvert can throw on bad JSON; nothing here
                                // catches either, so one bad metadata block aborts the whole
                                // Process call.
                                byte[] dataBytes = Convert.FromBase64String(base64Metadata);
                                string jsonMetaData = Encoding.UTF8.GetString(dataBytes);
                                messageContainer.Metadata = JsonConvert.DeserializeObject<SecureContainerMetadataJson>(jsonMetaData);
                            }
                            else
                            {
                                match = SecureEmailFormatVersion_1_2_0_Regexs.MESSAGE_REGEX.Match(innerText);
                                if (!match.Success)
                                {
                                    // we have a partial message because we split across mulitple pre tags
                                    // so let's try and build the message back together 

                                    invalidMessages.Append(innerText);
                                    var innerHtml = invalidMessages.ToString();
                                    // Only the newest block is appended each time, so a payload
                                    // split over N blocks matches once the Nth part arrives; the
                                    // blocks that held earlier parts have already been removed
                                    // from the document.
                                    match = SecureEmailFormatVersion_1_2_0_Regexs.MESSAGE_REGEX.Match(innerHtml);

                                    if (match.Success)
                                    {
                                        // we build a valid message now, so let's empty out the invalidMessages StringBuilder
                                        // and make sure we update this pre tag's html so we don't continue to concatinate it
                                        // with any later pre tags that have invalid messages split across them (I know this
                                        // is a separate message, but it would be invalid because the RegEx wouldn't work since
                                        // it was concatinated with some other invalid message html)
                                        preNode.InnerHtml = innerHtml;
                                        invalidMessages.Clear();
                                    } else
                                    {
                                        // clear out our message so it doesn't exist in the body of our email
                                        preNode.Remove();
                                    }
                                }
                                
                                if(match.Success)
                                {
                                    messageContainer.SecureMessages.Add(new SecureMessage()
                                    {
                                        MessageId = match.Groups[1].Value,
                                        Base64 = match.Groups[2].Value,
                                        PreNode = preNode
                                    });
                                }
                            }
                        }
                    }
                }

                // A container is kept only with a version, a root ID and at least one payload;
                // metadata stays optional. Incomplete groups are dropped without an error.
                if(!string.IsNullOrEmpty(messageContainer.RootMessageUUID) && !string.IsNullOrEmpty(messageContainer.Version) && messageContainer.SecureMessages.Count > 0)
                {
                    messageContainer.HtmlNode = node;
                    message.SecureMessageContainers.Add(messageContainer);
                }
            }
        }
    }

    public class SecureEmailFormatVersion_1_2_0_Regexs
    {
        /// <summary>
        /// ^ and $ anchor the whole block text, so a block with any text besides the version line
        /// does not match.
        /// </summary>
        public static Regex VERSION_REGEX = new Regex(@"^Torletra\s*Secure\s*Email:\s*v([0-9\.]*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        public static Regex MESSAGEID_REGEX = new Regex(@"^Message\s*ID:\s*([a-zA-Z0-9\-]*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The payload may hold "\n", since long base64 is wrapped across lines. Without Multiline,
        /// ^ and $ anchor the whole block text, so the block must contain only this line plus
        /// trailing whitespace.
        /// </summary>
        public static Regex METEDATA_REGEX = new Regex(@"^Torletra\s*Metadata:\s*([a-zA-Z0-9+\/\n]+={0,2})\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        //NOTE: because a URL may be an included Tdf-type in a future version, we required the ---START PROTECTED...--- marker to determine this is a pre containing a message, rather than just search for ---START PROTECTED MESSAGE URL----
        public static Regex MESSAGE_REGEX = new Regex(@"^.*---\s*START\s*PROTECTED\s*MESSAGE\s*TDF\s*([a-zA-Z0-9+\-]*)\s*---\s*([a-zA-Z0-9+\/\n]+={0,2})\s*---\s*END\s*PROTECTED\s*MESSAGE\s*---.*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Each ID must be exactly 36 characters from letters, digits and "-".
        /// </summary>
        public static Regex ACTIVATIONLINK_REGEX = new Regex(@".*linkId=([a-zA-Z0-9\-]{36,36})-([a-zA-Z0-9\-]{36,36}).*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        public static Regex ACTIVATIONCODEBASE64_REGEX = new Regex(@"torletra-activation-code\""\s*>\s*([A-Za-z0-9+\/=]+)\s*<", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
