using System;
using System.Linq;
using System.Net;
using System.Text;
using Torletra.Pipelines;
using Xunit;

namespace Torletra.Tests
{
    public class SecureContainerTests
    {
        internal static string SecureBody(Tdf tdf, string link)
        {
            string Pre(string line) => "<div><pre>" + WebUtility.HtmlEncode(line) + "</pre></div>";
            var metadata = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"remoteContentLink\":\"" + link + "\"}"));
            return "<html><head><title></title></head><body><div class=\"torletra-invitation\"><p>Hello</p><a href=\"" + WebUtility.HtmlEncode(link) + "\">Unlock</a></div>"
                   + "<div class=\"torletra-secure-container\">"
                   + Pre("Torletra Secure Email: v1.2.0") + Pre("Message ID: " + tdf.PolicyUUID) + Pre("Torletra Metadata: " + metadata)
                   + Pre("--- START PROTECTED MESSAGE TDF " + tdf.Identifier + " --- " + Convert.ToBase64String(Encoding.UTF8.GetBytes(tdf.SerializeToString())) + " --- END PROTECTED MESSAGE ---")
                   + "</div></body></html>";
        }

        [Fact]
        public void HideSecureMessageContainerFindsTheMessagesAndHidesTheContainer()
        {
            var tdf = new Tdf { PolicyUUID = Guid.NewGuid().ToString() };
            tdf.SetBase64Payload(Encoding.UTF8.GetBytes("secret"), true);
            var link = "https://secure.example/start/?c=&t=#v=2.0.0&d=https%3A%2F%2Fstorage.example%2Fm%2F1&dk=" + WebUtility.UrlEncode(Convert.ToBase64String(new byte[32]));

            var hide = new HideSecureMessageContainer { Msg = { Html = SecureBody(tdf, link) } };
            hide.Execute();

            var container = Assert.Single(hide.Msg.SecureMessageContainers);
            Assert.Equal("1.2.0", container.Version);
            Assert.Equal(tdf.PolicyUUID, container.RootMessageUUID);
            Assert.Equal(link, container.Metadata.RemoteContentLink);
            var message = Assert.Single(container.SecureMessages);
            Assert.Equal(tdf.Identifier, message.MessageId);
            Assert.Equal(tdf.PolicyUUID, message.Tdf.PolicyUUID);
            Assert.Equal("https://storage.example/m/1", Assert.Single(hide.Msg.RemoteContentArchitectureLinkInfos).MetadataUri);

            var notice = container.HtmlNode.FirstChild;
            Assert.Equal("torletra-nested-secure-message-static", notice.GetAttributeValue("class", ""));
            Assert.All(notice.NextSibling.DescendantsAndSelf().Where(n => n.NodeType == HtmlAgilityPack.HtmlNodeType.Element),
                n => Assert.EndsWith("display:none", n.GetAttributeValue("style", "")));
            Assert.NotNull(hide.Msg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("/html/head/style"));
        }

        [Fact]
        public void ABodyWithoutAContainerIsLeftAsItWas()
        {
            const string body = "<p>Plain <b>text</b></p><pre>Message ID: not in a container</pre>";
            var hide = new HideSecureMessageContainer { Msg = { Html = "<html><head></head><body>" + body + "</body></html>" } };
            hide.Execute();

            Assert.Empty(hide.Msg.SecureMessageContainers);
            Assert.Equal(body, hide.Msg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("//body").InnerHtml);
            Assert.Null(hide.Msg.ParsedHtmlDocument.DocumentNode.SelectSingleNode("/html/head/style"));
        }
    }
}
