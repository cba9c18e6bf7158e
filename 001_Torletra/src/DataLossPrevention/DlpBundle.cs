using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Torletra.DataLossPrevention
{
    /// <summary>The DLP rules of an account, as its user settings bundle carries them.</summary>
    public class DlpBundle
    {
        [JsonProperty("rules")]
        public List<DlpRule> Rules { get; set; }

        /// <summary>True when an enabled rule has a condition on the scope.</summary>
        public bool HasRulesEnabledForScope(ConditionScopes scope)
        {
            return Rules?.Any(r => r?.definition?.isEnabled == true &&
                                   r.definition.conditions?.Any(c => c.Scope == scope) == true) == true;
        }
    }

    /// <summary>
    /// A DLP rule: its conditions (a regular expression over one scope of the mail; the rule is
    /// broken when any condition matches) and the actions, named as in the DlpAction catalogue.
    /// </summary>
    public class DlpRule
    {
        public string id { get; set; }
        public DlpRuleDefinition definition { get; set; }

        /// <summary>The rule's actions, as catalogue actions with the rule's parameters.</summary>
        [JsonIgnore]
        public List<DlpAction> Actions
        {
            get
            {
                var typesByName = DlpAction.GetAllDlpActions().ToDictionary(k => k.Name, k => k.Type);
                return definition?.actions?.Where(a => a?.name != null && typesByName.ContainsKey(a.name))
                                  .Select(a =>
                                  {
                                      var action = DlpAction.Create(typesByName[a.name]);
                                      action.ActionParams = a.actionParams;
                                      return action;
                                  })
                                  .ToList() ?? new List<DlpAction>();
            }
        }

        [JsonIgnore]
        public bool HasNonIgnoreActions => Actions.Any(a => a.Type != DlpActionType.Ignore);
    }

    public class DlpRuleDefinition
    {
        public bool isEnabled { get; set; }
        public DlpRuleDescription description { get; set; }
        public List<DlpCondition> conditions { get; set; }
        public List<DlpRuleAction> actions { get; set; }
    }

    public class DlpRuleDescription
    {
        public string @short { get; set; }
        public string @long { get; set; }
    }

    public class DlpCondition
    {
        /// <summary>A ConditionScopes name, e.g. "Body" or "Email_To".</summary>
        public string scope { get; set; }
        public string pattern { get; set; }

        [JsonIgnore]
        public ConditionScopes? Scope => Enum.TryParse(scope, true, out ConditionScopes s) ? s : (ConditionScopes?)null;
    }

    public class DlpRuleAction
    {
        public string name { get; set; }
        public ActionParams actionParams { get; set; }
    }

    /// <summary>The settings of a DLP action: content to add, addresses to add, an expiry duration.</summary>
    public class ActionParams
    {
        public string content { get; set; }
        public List<string> addresses { get; set; }
        /// <summary>An ISO 8601 duration such as "P7D".</summary>
        public string autoExpireDuration { get; set; }

        public override string ToString() => JsonConvert.SerializeObject(this);
    }

    /// <summary>A label of the DLP audit record.</summary>
    public class KeyValuePair
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
