/*
 * Fetches one access contract for each distinct policy UUID found in the secure messages. Each new
 * UUID gets a ProcessedData entry holding its TDF and message id before its fetch starts. All
 * fetches then run together, each returned contract is written back to its entry, and the first
 * error HTML that any response carries becomes the message's ErrorHtml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torletra.Pipelines.Filters;
using Torletra.Services;
using Torletra.Util;

namespace Torletra.Pipelines
{
  public class FetchAllTdfContracts : IAsyncFilter<ProcessSecureContainersOutlookReadMsg>
  {
    public async Task ProcessAsync(ProcessSecureContainersOutlookReadMsg msg)
    {

      msg.ParseHtmlMsg.ThrowIfNull("msg.ParseHtmlMsg");

      if (msg.ParseHtmlMsg.SecureMessageContainers.Count > 0)
      {
        var tasks = new List<Task<TorletraServiceResponse<MiteRen.v2.Data.Contract>>>();
        foreach (var container in msg.ParseHtmlMsg.SecureMessageContainers)
        {
          foreach (var secureMessage in container.SecureMessages)
          {
            // Messages sharing a policy UUID share one entry: if two messages carry the same UUID,
            // only the first creates an entry and starts a fetch.
            if (!string.IsNullOrEmpty(secureMessage.Tdf?.PolicyUUID) && !msg.ProcessedData.ContainsKey(secureMessage.Tdf.PolicyUUID))
            {
              var data = new ProcessSecureContainersOutlookReadMsg.Data
              {
                Tdf = secureMessage.Tdf,
                MessageId = secureMessage.MessageId
              };
              msg.ProcessedData.Add(secureMessage.Tdf.PolicyUUID, data);

              var acm = new AcmService(msg.ParseHtmlMsg.UserSettingsCollection);
              // A refused contract comes back carrying its error, which the page shows.
              tasks.Add(acm.GetContractAsync(secureMessage.Tdf.PolicyUUID, CancellationToken.None, false));
            }
          }
        }

        if (tasks.Count > 0)
        {
          TorletraServiceResponse<MiteRen.v2.Data.Contract>[] contracts = null;

          try
          {
            // If any fetch throws, the await rethrows, contracts stays null and no entry gets a
            // contract, not even from fetches that succeeded.
            contracts = await Task.WhenAll(tasks).ConfigureAwait(false);
          }
          catch (Exception exTaskWhenAll)
          {
            ApplicationContext.Logger.Error(nameof(FetchAllTdfContracts), exTaskWhenAll);
          }

          if (contracts != null && contracts.Length != 0)
          {
            foreach (var contract in contracts.Where(contract => contract?.Result != null))
            {
              // Responses are matched to entries by the contract's lowercased PolicyId rather than
              // by task order.
              var data = msg.ProcessedData[contract.Result.PolicyId.ToLower()];
              data.Contract = contract.Result;
            }

            var firstError = contracts.FirstOrDefault(contract => !string.IsNullOrEmpty(contract?.ErrorHtml));
            if (firstError != null)
            {
              msg.ErrorHtml = firstError.ErrorHtml;
            }
          }
        }
      }
    }
  }
}
