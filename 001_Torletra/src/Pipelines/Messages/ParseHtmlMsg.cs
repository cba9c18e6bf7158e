using System.Collections.Generic;
using HtmlAgilityPack;
using Torletra.Interfaces;
using Torletra.Json.Outlook;

namespace Torletra.Pipelines.Messages
{
    /// <summary>A mail body as parsed for secure containers and remote content links.</summary>
    public class ParseHtmlMsg : IUserSettingsCollection
    {
        public string Html { get; set; }
        public HtmlDocument ParsedHtmlDocument { get; set; }
        public List<HtmlNode> SecureEmailMessageHtmlNodes { get; } = new List<HtmlNode>();
        public List<SecureMessageContainer> SecureMessageContainers { get; } = new List<SecureMessageContainer>();
        public List<RemoteContentArchitectureLinkInfo> RemoteContentArchitectureLinkInfos { get; } = new List<RemoteContentArchitectureLinkInfo>();
        public IList<UserSettingsOutlook> UserSettingsCollection { get; set; } = new List<UserSettingsOutlook>();
        /// <summary>The draft body the sender saved before it was protected, when there is one.</summary>
        public string UnprotectedDraftHtml { get; set; }
    }
}
