namespace Torletra.Json.Outlook
{
    /// <summary>Host names of a custom deployment, from the CONFIG registry key.</summary>
    public class CustomServerSettings
    {
        public string Www { get; set; }
        public string Acm { get; set; }
        public string Accounts { get; set; }
        public string Events { get; set; }
        public string Analytics { get; set; }
    }
}
