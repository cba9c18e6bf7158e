/*
 * Carries shared state through the secure-container read pipeline: each filter reads and fills the
 * same instance, from contracts and payloads per policy to remote-link TDFs and error HTML.
 */
using System.Collections.Generic;
using HtmlAgilityPack;
using Torletra.Models;
using Torletra.Analytics.Model;
using Torletra.Pipelines.Messages;

namespace Torletra.Pipelines
{
  public class ProcessSecureContainersOutlookReadMsg
  {
    /// <summary>
    /// The collections start empty so filters can add to them without null checks.
    /// </summary>
    public ProcessSecureContainersOutlookReadMsg()
    {
      ProcessedData = new Dictionary<string, Data>();
      RemoteContentLinkTdfs = new List<TDFv2>();
      UnencryptedAttachmentMetadata = new List<UnencryptedAttachmentMetadata>();
    }

    public ParseHtmlMsg ParseHtmlMsg { get; set; }
    public string Subject { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public string SendDateTime { get; set; }
    public string Cc { get; set; }
    public string Bcc { get; set; }
    /// <summary>
    /// Keyed by policy UUID, with one entry per distinct policy, as filled by the contract fetch.
    /// </summary>
    public IDictionary<string, Data> ProcessedData { get; set; }
    public IList<TDFv2> RemoteContentLinkTdfs { get; set; }
    public List<UnencryptedAttachmentMetadata> UnencryptedAttachmentMetadata { get; set; }
    /// <summary>
    /// Holds the first error HTML returned by a contract fetch, if there is one.
    /// </summary>
    public string ErrorHtml { get; set; }

    public class Data
    {
      public string MessageId { get; set; }
      public MiteRen.v2.Data.Contract Contract { get; set; }
      public Tdf Tdf { get; set; }
      public HtmlNode SecureMessageDiv { get; set; }
      public bool HasVisibleTextPreceedingContainer;
      public bool IsChainedMessage;
      public ViewAccessDeniedEvent ViewAccessDeniedEvent;
      public ViewSecureEmailEvent ViewSecureEmailEvent;
    }
  }
}
