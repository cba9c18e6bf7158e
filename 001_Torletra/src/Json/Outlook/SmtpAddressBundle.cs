namespace Torletra.Json.Outlook
{
    /// <summary>An SMTP address of this profile, with the name it is shown under.</summary>
    public class SmtpAddressBundle
    {
        public SmtpAddressBundle(string smtpAddress, string displayName)
        {
            SmtpAddress = smtpAddress;
            DisplayName = displayName;
        }

        public string SmtpAddress { get; set; }
        public string DisplayName { get; set; }
        public bool IsAlias { get; set; }
    }
}
