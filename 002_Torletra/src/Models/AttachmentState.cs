using System.IO;
using Torletra.Analytics.Model;

namespace Torletra.Models
{
    /// <summary>An attachment being downloaded from the reading pane: its name, kind and plain data.</summary>
    public class AttachmentState
    {
        public string FileName { get; set; }
        public bool IsPdf { get; set; }
        public bool IsExpandedWatermarkType { get; set; }
        public Stream Data { get; set; }
        public SecureAttachmentEvent AttachmentEvent { get; set; }
    }
}
