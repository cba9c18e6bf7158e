/*
 * Runs ParseHtml over the original HTML body and stores its result in ParseHtmlMsg for later
 * pipeline filters.
 */
using System;
using System.Threading.Tasks;
using Torletra.Pipelines.Filters;

namespace Torletra.Pipelines
{
    public class ParseHtmlOutlookSend : IAsyncFilter<ProcessSecureContainersOutlookSendMsg>
    {
        public async Task ProcessAsync(ProcessSecureContainersOutlookSendMsg msg)
        {
            if (msg.LastException != null) return;

            try
            {
                var parseHtml = new ParseHtml { Msg = { Html = msg.OriginalHtmlBody } };
                parseHtml.Execute();
                msg.ParseHtmlMsg = parseHtml.Msg;
            }
            catch (Exception ex)
            {
                // Recording the exception instead of rethrowing lets later filters that check
                // LastException skip themselves.
                msg.LastException = ex;
            }
        }
    }
}
