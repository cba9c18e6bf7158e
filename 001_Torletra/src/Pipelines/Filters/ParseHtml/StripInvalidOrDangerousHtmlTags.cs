using System.Linq;
using Torletra.Pipelines.Filters.ParseHtml;
using Torletra.Pipelines.Messages;

namespace Torletra.Pipelines.Filters.ParseHtml
{
    public class StripInvalidOrDangerousHtmlTags : IFilter<ParseHtmlMsg>
    {
        public void Process(ParseHtmlMsg message)
        {
            if (message.ParsedHtmlDocument != null)
            {
                if (message.ParsedHtmlDocument.DocumentNode != null)
                {
                    message.ParsedHtmlDocument.DocumentNode.Descendants().Where(n => n.Name == "script").ToList().ForEach(n => n.Remove());
                }
            }
        }
    }
}
