/*
 * Defines the Outlook send pipeline and the message object its filters share. The constructor
 * registers six filters in order: parse the HTML, replace the root container with an
 * embedded-message div, forward policies to owners, create and register the TDF, build the final
 * HTML, then validate it. Each filter reads values left on the message by earlier filters and
 * writes its own. The filters shown here stop doing work once LastException is set.
 */
using System;
using System.Collections.Generic;
using MiteRen.v2.Data;
using Torletra.Interfaces;
using Torletra.Json.Outlook;
using Torletra.Models;
using Torletra.Services;
using Torletra.Pipelines.Filters;

namespace Torletra.Pipelines
{
    public class ProcessSecureContainersOutlookSend
        : AsyncPipeline<ProcessSecureContainersOutlookSendMsg>
    {
        public ProcessSecureContainersOutlookSend() : base()
        {
            // Order matters here, because the replacement and forwarding filters read
            // ParseHtmlMsg, which only this first filter fills.
            RegisterAsync(new ParseHtmlOutlookSend().ProcessAsync);
            RegisterAsync(new ReplaceRootContainerWithEmbeddedMessageDiv().ProcessAsync);
            RegisterAsync(new PerformOwnerForwarding().ProcessAsync);
            RegisterAsync(new CreateTdfWithBase64PayloadAndRegisterOutlookSend().ProcessAsync);
            RegisterAsync(new SerializeTdfToBase64AndCreateFinalHtml().ProcessAsync);
            RegisterAsync(new ValidateFinalHtml().ProcessAsync);
        }
    }

    public class ProcessSecureContainersOutlookSendMsg
        : IUserSettings, ISmtpAddresses, ILastException
    {
        public ProcessSecureContainersOutlookSendMsg()
        {
            // Starting with an empty list means filters that read SmtpAddresses see no addresses
            // rather than null, unless a caller replaces the list.
            SmtpAddresses = new List<string>();
            ConfigPolicy = new Policy()
            {
                SimplePolicy = new SimplePolicy()
            };
        }

        public Policy ConfigPolicy { get; set; }

        public string OriginalHtmlBody { get; set; }
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string SenderSmtpAddress { get; set; }
        public int RecipientCount { get; set; }
        public int AttachmentCount { get; set; }
        public IList<string> SmtpAddressesExcludingBcc { get; set; }
        public IList<string> PolicyAuthorizations { get; set; }
        public Tuple<string, string> PolicyExpirations { get; set; }
        public string FinalHtmlBody { get; set; }
        public string MicroTdfUrl { get; set; }
        public string PersonalIntroSingleUsage { get; set; }

        /// <summary>
        /// Set by ParseHtmlOutlookSend and null until that filter succeeds.
        /// </summary>
        public Torletra.Pipelines.Messages.ParseHtmlMsg ParseHtmlMsg { get; set; }
        public Torletra.Pipelines.Messages.CreateTdfWithBase64PayloadAndRegisterMsg CreateTdfMsg { get; set; }

        // Used for reattached pfp policy ids
        public IList<AttachmentChipInfo> AttachmentChipInfos { get; set; }
        public String EmailTemplate { get; set; }
        public String EmailTemplateOverride { get; set; }
        public TemplateInfo EmailTemplateInfo { get; set; }
        public byte[] SearchKeyBytesOverride { get; set; }
        /// <summary>
        /// Set by a failing filter. The filters shown here return early whenever it is non-null.
        /// </summary>
        public Exception LastException { get; set; }
        public IList<string> SmtpAddresses { get; set; }
        /// <summary>
        /// Passed to AcmService when policies are forwarded.
        /// </summary>
        public UserSettingsOutlook SenderUserSetting { get; set; }
    }
}
