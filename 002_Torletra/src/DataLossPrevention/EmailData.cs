using System.Collections.Generic;

namespace Torletra.DataLossPrevention
{
    /// <summary>
    /// The parts of an outgoing mail that DLP conditions are evaluated against.
    /// </summary>
    public class EmailData
    {
        public string SenderEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
        public List<string> Bcc { get; set; } = new List<string>();
        public List<CapturedAttachment> Attachments { get; set; } = new List<CapturedAttachment>();
    }

    /// <summary>What made a rule match: the matching text, and the attachment it was found in.</summary>
    public class TriggeredData
    {
        public string MatchingContent { get; set; }
        public CapturedAttachment MatchingAttachment { get; set; }
    }

    /// <summary>A rule that the mail breaks, with the actions it asks for.</summary>
    public class RuleViolation
    {
        public DlpRule Rule { get; set; }
        public List<DlpAction> Actions { get; set; }
        public TriggeredData TriggeredData { get; set; }
    }
}
