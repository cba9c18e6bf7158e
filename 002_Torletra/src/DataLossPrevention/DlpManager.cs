/*
 * Evaluates DLP rules against an outgoing mail and caches compiled, case-insensitive regexes of
 * their conditions, keyed by pattern text. LoadDlpObjectsFromUserSettings fills the cache from the
 * accounts' enabled rules. GetRuleViolations runs each enabled rule's conditions through match and
 * matchAny, which pick the mail's text for each scope. GetDlpAuditRecord summarises the
 * violations, and StartDlpUpdateMonitor calls a refresh callback hourly on a background task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MiteRen.v2.Data;
using Torletra.Json.Outlook;

namespace Torletra.DataLossPrevention
{
    /// <summary>
    /// Evaluates the accounts' DLP rules on outgoing mail and keeps them fresh.
    /// </summary>
    public class DlpManager
    {
        private static readonly TimeSpan UpdateInterval = TimeSpan.FromHours(1);
        /// <summary>
        /// Shared by loading and matching; a pattern not yet in the cache is compiled on first use.
        /// </summary>
        private readonly ConcurrentDictionary<string, Regex> _patterns = new ConcurrentDictionary<string, Regex>();

        public static DlpManager Instance { get; } = new DlpManager();

        /// <summary>Compiles the conditions of every enabled rule of the given accounts.</summary>
        public void LoadDlpObjectsFromUserSettings(IList<UserSettingsOutlook> userSettings)
        {
            // Clearing first drops the regexes of rules that are gone or disabled.
            _patterns.Clear();
            // Null settings, rule lists and condition lists are read as empty, and only rules
            // whose isEnabled is true are compiled.
            foreach (var condition in userSettings?.SelectMany(u => u?.DataLossPrevention?.Rules ?? new List<DlpRule>())
                                                  .Where(r => r?.definition?.isEnabled == true)
                                                  .SelectMany(r => r.definition.conditions ?? new List<DlpCondition>())
                                      ?? Enumerable.Empty<DlpCondition>())
            {
                getPattern(condition.pattern);
            }
        }

        /// <summary>
        /// The enabled rules that the mail breaks: a rule is broken by the first of its conditions
        /// whose pattern matches the text of its scope.
        /// </summary>
        public List<RuleViolation> GetRuleViolations(IEnumerable<DlpRule> rules, EmailData emailData)
        {
            var violations = new List<RuleViolation>();
            // Null rules give an empty list.
            foreach (var rule in rules?.Where(r => r?.definition?.isEnabled == true) ?? Enumerable.Empty<DlpRule>())
            {
                foreach (var condition in rule.definition.conditions ?? new List<DlpCondition>())
                {
                    var triggered = match(condition, emailData);
                    if (triggered != null)
                    {
                        // Only the first matching condition is recorded, so a rule appears at most
                        // once however many of its conditions match.
                        violations.Add(new RuleViolation { Rule = rule, Actions = rule.Actions, TriggeredData = triggered });
                        break;
                    }
                }
            }
            return violations;
        }

        /// <summary>The audit record the policy carries: the broken rules and the actions taken.</summary>
        public DlpAuditRecord GetDlpAuditRecord(List<RuleViolation> violations)
        {
            if (violations == null || violations.Count == 0)
                return null;

            // appliedActions merges all action names without duplicates, while each Violation
            // keeps its own list: actions [Encrypt] and [Encrypt, Notify] give appliedActions
            // [Encrypt, Notify].
            return new DlpAuditRecord
            {
                appliedActions = violations.SelectMany(v => v.Actions).Select(a => a.Name).Distinct().ToList(),
                ruleIds = violations.Select(v => v.Rule.id).ToList(),
                violations = violations.Select(v => new Violation
                {
                    ruleId = v.Rule.id,
                    displayName = v.Rule.definition?.description?.@short,
                    triggeredActions = v.Actions.Select(a => a.Name).ToList()
                }).ToList()
            };
        }

        /// <summary>Calls refresh every hour until the add-in exits.</summary>
        public void StartDlpUpdateMonitor(CancellationToken token, WaitHandle exitWaitHandle, Action refresh)
        {
            Task.Run(() =>
            {
                // WaitAny returns WaitTimeout only if neither handle fired within the hour, so
                // refresh runs once per full interval and the loop ends when the exit handle or
                // the token fires.
                while (!token.IsCancellationRequested &&
                       WaitHandle.WaitAny(new[] { exitWaitHandle, token.WaitHandle }, UpdateInterval) == WaitHandle.WaitTimeout)
                {
                    refresh();
                }
            }, token);
        }

        private TriggeredData match(DlpCondition condition, EmailData email)
        {
            var regex = getPattern(condition.pattern);
            // An empty pattern or a missing mail never matches.
            if (regex == null || email == null)
                return null;

            switch (condition.Scope)
            {
                case ConditionScopes.EmailTo: return matchAny(regex, email.To);
                case ConditionScopes.EmailCc: return matchAny(regex, email.Cc);
                case ConditionScopes.EmailBcc: return matchAny(regex, email.Bcc);
                // Recipients are searched To first, then Cc, then Bcc, and the first matching
                // address wins.
                case ConditionScopes.EmailRecipients: return matchAny(regex, email.To.Concat(email.Cc).Concat(email.Bcc));
                case ConditionScopes.EmailSender: return matchAny(regex, new[] { email.SenderEmail });
                case ConditionScopes.EmailSubject: return matchAny(regex, new[] { email.Subject });
                case ConditionScopes.EmailBody: return matchAny(regex, new[] { email.Body });
                case ConditionScopes.Attachment:
                case ConditionScopes.AttachmentContent:
                    foreach (var attachment in email.Attachments)
                    {
                        // Attachment matches the file name and AttachmentContent the bytes decoded
                        // as UTF-8; an attachment without data gives null, which matchAny skips.
                        var text = condition.Scope == ConditionScopes.Attachment
                            ? attachment.FileName
                            : attachment.Data == null ? null : Encoding.UTF8.GetString(attachment.Data);
                        var found = matchAny(regex, new[] { text });
                        if (found != null)
                        {
                            // The first matching attachment in list order is reported, and the
                            // result is tagged with it.
                            found.MatchingAttachment = attachment;
                            return found;
                        }
                    }
                    return null;
                default:
                    return null;
            }
        }

        private static TriggeredData matchAny(Regex regex, IEnumerable<string> texts)
        {
            // Null texts are skipped, and because LINQ is lazy, matching stops at the first text
            // that succeeds.
            var m = texts.Where(t => t != null).Select(t => regex.Match(t)).FirstOrDefault(x => x.Success);
            // The matched substring is kept as written: pattern "secret" on the subject "Top
            // SECRET plan" gives MatchingContent "SECRET".
            return m == null ? null : new TriggeredData { MatchingContent = m.Value };
        }

        private Regex getPattern(string pattern)
        {
            // Returns null for an empty pattern rather than a regex that would match every text.
            if (string.IsNullOrEmpty(pattern))
                return null;
            return _patterns.GetOrAdd(pattern, p => new Regex(p, RegexOptions.IgnoreCase | RegexOptions.Compiled));
        }
    }
}
