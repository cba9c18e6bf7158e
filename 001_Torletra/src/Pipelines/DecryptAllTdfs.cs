/*
 * Decrypts in place each TDF payload still marked encrypted, using the key from that entry's
 * contract. Entries with no contract, a Google API error or no internet connection are skipped. A
 * payload is replaced only when decryption yields plain bytes, which the link filter that runs
 * next then reads.
 */
using System.Threading.Tasks;
using Torletra.Pipelines.Filters;
using Torletra.Util;

namespace Torletra.Pipelines
{
  public class DecryptAllTdfs : IAsyncFilter<ProcessSecureContainersOutlookReadMsg>
  {
    public async Task ProcessAsync(ProcessSecureContainersOutlookReadMsg msg)
    {
      foreach (var processedData in msg.ProcessedData.Values)
      {
        if (processedData?.Contract == null || processedData.Contract.GooleApiException != null || !processedData.Contract.IsConnectedToInternet)
        {
          continue;
        }

        var tdf = processedData.Tdf;
        if (tdf != null && tdf.IsBase64PayloadEncrypted())
        {
          var cipherBytes = tdf.GetBase64Payload();
          if (cipherBytes == null)
          {
            continue;
          }
          // The nested initializer sets IV on the Msg object Decrypt already holds rather than
          // creating a new one.
          var decryptor = new Decrypt {Msg = {IV = tdf.GetIV()}};
          decryptor.Msg.Key = Utils.GetKeyFromContract(processedData.Contract, msg.ParseHtmlMsg.UserSettingsCollection);
          decryptor.Msg.cipherBytes = cipherBytes;
          decryptor.Execute();

          if (decryptor.Msg.plainBytes != null)
          {
            tdf.UpdateBase64Payload(decryptor.Msg.plainBytes, false);
          }
        }
      }
    }
  }
}
