using System.Collections.Generic;
using HtmlAgilityPack;
using Torletra.Json.Outlook;

namespace Torletra.Pipelines.Messages
{
    /// <summary>A secure container of a mail body: its version, root message id, metadata and messages.</summary>
    public class SecureMessageContainer
    {
        public string Version { get; set; }
        public string RootMessageUUID { get; set; }
        public SecureContainerMetadataJson Metadata { get; set; }
        public List<SecureMessage> SecureMessages { get; } = new List<SecureMessage>();
        public HtmlNode HtmlNode { get; set; }
    }

    /// <summary>One "START PROTECTED MESSAGE" block: its id and the base64 TDF it carries.</summary>
    public class SecureMessage
    {
        private Tdf _tdf;

        public string MessageId { get; set; }
        public string Base64 { get; set; }
        public HtmlNode PreNode { get; set; }

        /// <summary>The TDF read from the base64 XML, built on first use.</summary>
        public Tdf Tdf => _tdf ?? (_tdf = new Tdf(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(Base64))));
    }
}
