/*
 * Collects remote content links from message payloads that are no longer encrypted and turns each
 * link into a TDF. The first loop parses every plain payload as HTML and adds each anchor whose
 * href holds a '#' to the link list on ParseHtmlMsg, skipping metadata URIs that are already
 * present. The second loop decrypts every link in that list through TdfUtils and appends each
 * non-null result to RemoteContentLinkTdfs. A failure in one entry or one link is logged, and the
 * loop moves on to the next.
 */
using HtmlAgilityPack;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using log4net;
using Torletra.Pipelines.Filters;
using Torletra.Util;

namespace Torletra.Pipelines
{
  public class CreateTdfsFromRemoteContentArchitectureLinks : IAsyncFilter<ProcessSecureContainersOutlookReadMsg>
  {
    public async Task ProcessAsync(ProcessSecureContainersOutlookReadMsg msg)
    {
      if (msg.ParseHtmlMsg != null)
      {
        var parseHtmlMsg = msg.ParseHtmlMsg;
        foreach (var dataValues in msg.ProcessedData.Values)
        {
          try
          {
            var tdfv2 = dataValues.Tdf;
            if (tdfv2 != null)
            {
              bool isEncryped = tdfv2.IsBase64PayloadEncrypted();
              if (!isEncryped)
              {
                var utf8Payload = Encoding.UTF8.GetString(tdfv2.GetBase64Payload());
                // The payload is wrapped in one div so the parsed fragment has a single root
                // holding all its anchors; SelectNodes then returns null, not an empty list, when
                // there are none.
                var utf8PaylodDiv = HtmlNode.CreateNode($"<div>{utf8Payload}</div>");
                var anchorTags = utf8PaylodDiv.SelectNodes("//a");
                if (anchorTags != null)
                {
                  foreach (var anchorTag in anchorTags)
                  {
                    var hrefValue = anchorTag.GetAttributeValue("href", string.Empty);
                    if (!string.IsNullOrEmpty(hrefValue))
                    {
                      if (hrefValue.IndexOf('#') >= 0)
                      {
                        var rcaInfo = TdfUtils.ParseRemoteManifestUri(hrefValue);
                        // Matching ignores letter case, so two links whose metadata URIs differ
                        // only in case add just one entry.
                        if (rcaInfo != null && parseHtmlMsg.RemoteContentArchitectureLinkInfos.All( a => string.Compare(a.MetadataUri, rcaInfo.MetadataUri, StringComparison.OrdinalIgnoreCase) != 0))
                        {
                          parseHtmlMsg.RemoteContentArchitectureLinkInfos.Add(rcaInfo);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          catch (Exception ex)
          {
            ApplicationContext.Logger.Info("CreateTdfsFromRemoteContentArchitectureLinks(): Could not parse RCA link from HTML content. ErrorMessage: {1}", ex.Message);
          }
        }

        // The list is not cleared first, so links added before this filter ran are fetched as
        // well.
        foreach (var rcaInfo in msg.ParseHtmlMsg.RemoteContentArchitectureLinkInfos)
        {
          try
          {
            var tdfv2 = await TdfUtils.DecryptTdf(rcaInfo, msg.ParseHtmlMsg.UserSettingsCollection, msg.ProcessedData);
            if (tdfv2 != null)
            {
              msg.RemoteContentLinkTdfs.Add(tdfv2);
            }
          }
          catch (Exception ex)
          {
            ApplicationContext.Logger.Info("CreateTdfsFromRemoteContentArchitectureLinks(): Could not create TDF from RCA link. RCA link: {0} ErrorMessage: {1}", rcaInfo.MetadataUri, ex.Message);
          }
        }
      }
    }
  }
}
