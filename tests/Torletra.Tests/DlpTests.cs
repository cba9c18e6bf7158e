using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Torletra.DataLossPrevention;
using Xunit;

namespace Torletra.Tests
{
    public class DlpTests
    {
        private const string Rules = @"{ ""rules"": [
            { ""id"": ""ssn"", ""definition"": { ""isEnabled"": true, ""description"": { ""short"": ""SSN"", ""long"": ""Social security numbers"" },
              ""conditions"": [ { ""scope"": ""Body"", ""pattern"": ""\\d{3}-\\d{2}-\\d{4}"" } ],
              ""actions"": [ { ""name"": ""torletra:warn"" }, { ""name"": ""torletra:block"" }, { ""name"": ""torletra:addCc"", ""actionParams"": { ""addresses"": [ ""audit@example.com"" ] } } ] } },
            { ""id"": ""secret-file"", ""definition"": { ""isEnabled"": true,
              ""conditions"": [ { ""scope"": ""Attachments"", ""pattern"": ""TOP SECRET"" } ],
              ""actions"": [ { ""name"": ""torletra:encrypt"" } ] } },
            { ""id"": ""off"", ""definition"": { ""isEnabled"": false,
              ""conditions"": [ { ""scope"": ""Subject"", ""pattern"": "".*"" } ], ""actions"": [ { ""name"": ""torletra:stripAttachments"" } ] } },
            { ""id"": ""ignore"", ""definition"": { ""isEnabled"": true,
              ""conditions"": [ { ""scope"": ""Subject"", ""pattern"": "".*"" } ], ""actions"": [ { ""name"": ""torletra:ignore"" } ] } } ] }";

        [Fact]
        public void RulesBrokenByTheMailGiveTheirActionsAndWhatMatched()
        {
            var bundle = JsonConvert.DeserializeObject<DlpBundle>(Rules);
            var mail = new EmailData
            {
                Subject = "Payroll",
                Body = "Her number is 123-45-6789.",
                To = new List<string> { "bob@example.com" },
                Attachments = new List<CapturedAttachment> { new CapturedAttachment { FileName = "plan.txt", Data = Encoding.UTF8.GetBytes("top secret plan") } }
            };

            Assert.True(bundle.HasRulesEnabledForScope(ConditionScopes.Body));
            Assert.False(bundle.HasRulesEnabledForScope(ConditionScopes.EmailBcc));

            var violations = DlpManager.Instance.GetRuleViolations(bundle.Rules.Where(r => r.HasNonIgnoreActions), mail);

            Assert.Equal(new[] { "ssn", "secret-file" }, violations.Select(v => v.Rule.id));
            var ssn = violations[0];
            Assert.Equal("123-45-6789", ssn.TriggeredData.MatchingContent);
            Assert.Equal(new[] { DlpActionType.Prompt, DlpActionType.Block, DlpActionType.add_cc }, ssn.Actions.Select(a => a.Type).ToArray());
            Assert.Equal("audit@example.com", ssn.Actions[2].ActionParams.addresses.Single());
            Assert.Equal("plan.txt", violations[1].TriggeredData.MatchingAttachment.FileName);
            Assert.Equal(DlpActionType.EncryptUi, violations[1].Actions.Single().Type);

            var audit = DlpManager.Instance.GetDlpAuditRecord(violations);
            Assert.Equal(new[] { "ssn", "secret-file" }, audit.ruleIds);
            Assert.Contains("torletra:block", audit.appliedActions);
            Assert.DoesNotContain(DlpManager.Instance.GetRuleViolations(bundle.Rules, new EmailData { Body = "nothing here" }), v => v.Rule.id != "ignore");
        }
    }
}
