using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GoogleCustom.Apis.Logging;
using HtmlAgilityPack;
using Nustache.Core;
using Torletra.Json.Outlook;
using Torletra.Properties;

namespace Torletra
{
    public class EmailTemplateManager
    {
        private readonly ILogger _log = ApplicationContext.Logger.ForType<EmailTemplateManager>();
        private static readonly Lazy<EmailTemplateManager> Lazy = new Lazy<EmailTemplateManager>(() => new EmailTemplateManager());

        public static EmailTemplateManager Instance => Lazy.Value;

        /// <summary>
        /// GetEmailTemplate Task uses the TemplateUri from a users settings. It then calls the api and downloads the html template to be used.
        /// If there is any issue getting the template from the server, it will return the back up default email template from local resources.
        /// </summary>
        /// <param name="userSettings">Users settings this will use the TemplateUri to retrieve from the server.</param>
        /// <returns>Returns a task of the email template from the server or the backup default template</returns>
        public async Task<string> GetEmailTemplate(UserSettingsOutlook userSettings)
        {
            // An empty result is the signal for the finally block to substitute the bundled
            // template, so an empty body from the server also ends up using the fallback.
            var retVal = string.Empty;
            try
            {
                // With no TemplateUri the server is never called, and the bundled template is
                // returned.
                if (!string.IsNullOrEmpty(userSettings.TemplateUri))
                {
                    var contentResponse = await RetryHttpClient.Instance.GetAsync(userSettings.TemplateUri).ConfigureAwait(false);
                    if (contentResponse?.Content != null)
                    {
                        // A non-success response keeps retVal empty, so the fallback is used.
                        if (contentResponse?.IsSuccessStatusCode ?? false)
                        {
                            retVal = await contentResponse.Content.ReadAsStringAsync();
                        }
                        else
                        {
                            _log.Info("GetEmailTemplate-Failed HTTP response for TemplateUri. Using static backup template. StatusCode: " + (contentResponse?.StatusCode.ToString("G") ?? "<null>") + " Uri: " + (userSettings?.TemplateUri ?? "<null>"));
                        }
                    }
                }
            }
            catch (Exception e) // Any unexpected error
            {
                _log.Error("GetEmailTemplate", e, string.Empty);
            }
            finally
            {
                // This runs on every path, including after an exception, so the method always
                // returns a non-empty template.
                if (string.IsNullOrEmpty(retVal)) // If we couldn't get the template from the server, backup to the local defual.
                {
                    retVal = ResourcesApis.email_template_mustache;
                }
            }

            return retVal;
        }

        /// <summary>
        /// This will extract a string that contains between the tags: {{#welcomeMessage}} & {{/welcomeMessage}}
        /// For example if the mustache contains: {{#welcomeMessage}} This is a welcome message {{/welcomeMessage}} then we will extract " This is a welcome message "
        /// The Extracted string will then be displayed to the recipient of the email.
        /// </summary>
        /// <param name="mustacheTemplate">The mustache templated email.</param>
        /// <returns>Returns a trimmed string that is contained between the welcomeMessage tags outlined in the summary</returns>
        public string ExtractWelcomeMessageFromTemplate(string mustacheTemplate)
        {
            if (mustacheTemplate == null)
            {
                return null;
            }

            // The opening marker has to match this exact text, including the triple-brace {{{.}}}
            // and the trailing inverted section. Templates that write the welcomeMessage section
            // differently will not match.
            var pattern = "{{#welcomeMessage}}{{{.}}}{{/welcomeMessage}}{{^welcomeMessage}}";
            var end = "{{/welcomeMessage}}";
            // The capture group takes any run of characters other than a backslash, and it is
            // greedy. With "{{/welcomeMessage}}" appearing twice and no backslash between them,
            // the match runs to the last one.
            var regexString = Regex.Escape(pattern) + @"([^\\]+)" + Regex.Escape(end);
            var regex = new Regex(regexString);
            var welcomeMatch = regex.Match(mustacheTemplate);

            // Regex.Match never returns null. When nothing matches, Value is an empty string, so
            // the result is "" and not null.
            return welcomeMatch?.Value?.Replace(pattern, "").Replace(end, "").Trim();
        }

        /// <summary>
        /// This will extract the campaign-id and template-Id for the ledger from the mustache template provided by the account.
        /// The Mustache Template Provided by the Account Both in the Account Admin Console as well as in the backup default
        /// should look like: <div class="torletra-invitation campaign-id-default template-id-default">
        /// </summary>
        /// <param name="mustacheTemplate">The mustache templated email.</param>
        public TemplateInfo GetTemplateInfo(string mustacheTemplate)
        {
            // These "InvalidTemplate" values are returned only when the div is missing or parsing
            // throws. A div found without ids yields empty strings instead.
            var templateInfo = new TemplateInfo { CampaignId = "InvalidTemplate", TemplateId = "InvalidTemplate" };
            try
            {
                // Wrapping the template in a div gives CreateNode a single root, so a template
                // with several top-level elements still parses as one node.
                var node = HtmlNode.CreateNode("<div>" + mustacheTemplate + "</div>");
                if (node != null)
                {
                    // The XPath contains() check also matches classes that only contain this text,
                    // such as "torletra-invitation-x".
                    var divInvitation = node.SelectSingleNode(@"//div[contains(@class,'torletra-invitation')]");
                    if (divInvitation != null)
                    {
                        var divClassAttribute = divInvitation.GetAttributeValue("class", string.Empty);
                        if (!string.IsNullOrEmpty(divClassAttribute))
                        {
                            templateInfo = ParseTemplateInfoFromClassAttribute(divClassAttribute);
                        }
                    }
                    else
                    {
                        _log.Info("DIV with class 'torletra-invitation' could not be found for Template: \r\n\r\n{0}\r\n\r\n", mustacheTemplate);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("GetTemplateInfo", e, string.Empty);
            }

            return templateInfo;
        }

        public string RenderTemplate(IDictionary<string, string> templateData, string mustacheTemplate)
        {
            return Render.StringToString(mustacheTemplate, templateData);
        }

        /// <summary>
        /// Example: "torletra-invitation campaign-id-default template-id-default" gives CampaignId
        /// "default" and TemplateId "default". Ids not present stay as the TemplateInfo defaults,
        /// which are empty strings.
        /// </summary>
        private TemplateInfo ParseTemplateInfoFromClassAttribute(string classAttribute)
        {
            var templateInfo = new TemplateInfo();
            if (!string.IsNullOrEmpty(classAttribute))
            {
                var array = classAttribute.Split(' ');

                foreach (var classValue in array)
                {
                    // The match ignores case and may sit anywhere in the token, so
                    // "xcampaign-id-42" yields "42".
                    var index = classValue.IndexOf("campaign-id-", StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                    {
                        templateInfo.CampaignId = classValue.Substring(index + "campaign-id-".Length);
                        // A token that holds a campaign id is not checked for a template id. When
                        // several tokens match, the later one overwrites the earlier.
                        continue;
                    }

                    index = classValue.IndexOf("template-id-", StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                    {
                        templateInfo.TemplateId = classValue.Substring(index + "template-id-".Length);
                    }
                }
            }

            return templateInfo;
        }
    }
}
