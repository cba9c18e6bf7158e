namespace Torletra.Pipelines
{
    using Filters.ParseHtml;
    using Messages;

    /// <summary>Parses a mail body into its document, secure containers and remote content links, without scripts.</summary>
    public class ParseHtml : Pipeline<ParseHtmlMsg>
    {
        public ParseHtml()
        {
            Register(new ParseSecureEmailMessagesFromHtml().Process);
            Register(new CreateSecureMessageContainersFromHtmlNodes().Process);
            Register(new StripInvalidOrDangerousHtmlTags().Process);
        }
    }
}
