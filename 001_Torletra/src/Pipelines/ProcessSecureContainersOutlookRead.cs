/*
 * Runs four filters in order: contracts first, since decryption needs their keys; then decryption,
 * before remote-link parsing, which reads only plain payloads; and fragments last.
 */
using Torletra.Pipelines.Filters;

namespace Torletra.Pipelines
{
  public class ProcessSecureContainersOutlookRead : AsyncPipeline<ProcessSecureContainersOutlookReadMsg>
  {
    public ProcessSecureContainersOutlookRead()
    {
      RegisterAsync(new FetchAllTdfContracts().ProcessAsync);
      RegisterAsync(new DecryptAllTdfs().ProcessAsync);
      RegisterAsync(new CreateTdfsFromRemoteContentArchitectureLinks().ProcessAsync);
      RegisterAsync(new CreateHtmlFragmentsFromDecryptedTdfs().ProcessAsync);
    }
  }
}
