using System.Collections.Generic;
using MiteRen.v2.Data;
using Torletra.COMWrappers;
using Torletra.Json.Outlook;
using Torletra.Pipelines;

namespace Torletra.Forms
{
    /// <summary>
    /// One request to show a mail item in the reading pane, and what its decryption produced.
    /// </summary>
    public class olExplorerFormMsg
    {
        public MailItemWrapper MailItemWrapper { get; set; }

        public string EntryId { get; set; }

        public long MethodCallId { get; set; }

        public string FullFolderPath { get; set; }

        public IList<UserSettingsOutlook> UserSettings { get; set; }

        public bool HasActiveAppId { get; set; }

        public bool DecryptPayloadError { get; set; }

        public ProcessSecureContainersOutlookReadMsg ProcessMsg { get; set; }

        public int AttachmentCount { get; set; }

        public bool IsOwner { get; set; }

        public bool IsEnabled { get; set; }

        public Contract Contract { get; set; }
    }
}
