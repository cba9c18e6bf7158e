using System.Collections.Generic;
using System.Threading.Tasks;
using Torletra.Json.Outlook;
using Xunit;

namespace Torletra.Tests
{
    public class ResourceTests
    {
        [Fact]
        public async Task MailTemplateComesFromTheResourceAndRenders()
        {
            var template = await EmailTemplateManager.Instance.GetEmailTemplate(new UserSettingsOutlook());

            var info = EmailTemplateManager.Instance.GetTemplateInfo(template);
            Assert.Equal("default", info.CampaignId);
            Assert.Equal("default", info.TemplateId);
            var html = EmailTemplateManager.Instance.RenderTemplate(new Dictionary<string, string>
            {
                { "welcomeMessage", "Hi <b>Bob</b>" },
                { "secureLink", "https://secure.example/start/?a=1&b=2" }
            }, template);
            Assert.Contains("Hi <b>Bob</b>", html);
            Assert.Contains("href=\"https://secure.example/start/?a=1&amp;b=2\"", html);
        }

        [Fact]
        public void ExpirationTimerAndErrorPagesRender()
        {
            var future = TorletraApisResources.RenderExpirationTimerTemplate(1, 2, 3, 4, true);
            Assert.Contains("Expires in 1 day 2 hours 3 minutes", future);
            Assert.DoesNotContain("{{", future);
            var past = TorletraApisResources.RenderExpirationTimerTemplate(0, 0, 0, 0, false);
            Assert.Contains("as it has expired", past);

            var cks = EmailTemplateManager.Instance.RenderTemplate(new Dictionary<string, string> { { "OwnerName", "Acme IT" } }, TorletraApisResources.GetCksErrorHtml());
            Assert.Contains("Acme IT", cks);
            Assert.Contains("Secure Email Error", cks);
            Assert.DoesNotContain("{{", TorletraApisResources.GetCksComprimisedErrorHtml());
            Assert.DoesNotContain("{{", TorletraApisResources.GetSecureMessageDiv());
        }
    }
}
