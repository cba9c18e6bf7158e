/*
 * Nine condition scopes plus aliases that share their numbers, so an alias and its target compare
 * equal, and ToString on a shared value may print either name.
 */
namespace Torletra.DataLossPrevention
{
    public enum ConditionScopes
    {
        EmailTo,
        EmailCc,
        EmailBcc,
        EmailSender,
        EmailSubject,
        EmailBody,
        EmailRecipients,
        AttachmentContent,
        Attachment,

        // The add-in's names for the same scopes.
        Email_To = EmailTo,
        Email_CC = EmailCc,
        SenderEmail = EmailSender,
        Subject = EmailSubject,
        Body = EmailBody,
        /// <summary>
        /// Email equals EmailRecipients, not EmailTo.
        /// </summary>
        Email = EmailRecipients,
        Attachments = AttachmentContent,
        Attachments_Filename = Attachment
    }
}
