/*
 * Registers three filter steps on a ParseHtmlMsg pipeline: reading secure-message nodes from the
 * HTML body, building containers from those nodes, and adding a display-none attribute to the
 * containers.
 */
namespace Torletra.Pipelines
{
    using Filters.ParseHtml;
    using Messages;

    /// <summary>
    /// Input = <c>HtmlBody</c>
    /// Output = <c>HtmlBody, SecureMessageHtmlNodes, SecureMessageHtmlContainersRaw</c>
    /// </summary>
    public class HideSecureMessageContainer : Pipeline<ParseHtmlMsg>
    {
        public HideSecureMessageContainer()
        {
            // The later steps work on the nodes and containers named in the summary's outputs, so
            // they are registered after the parse step.
            Register(new ParseSecureEmailMessagesFromHtml().Process);
            Register(new CreateSecureMessageContainersFromHtmlNodes().Process);
            Register(new AddDisplayNoneAttributeToContainers().Process);
        }
    }
}
