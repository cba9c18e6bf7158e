using System.Collections.Generic;

namespace Torletra
{
    /// <summary>UI options kept as JSON in the CONFIG registry value "CustomUISettings".</summary>
    public class CustomUISettings
    {
        public int? ActivationSearchFrequency { get; set; }
        public int? ActivationTimeOut { get; set; }
        public int? ExplorerSelectionChangedEventDelay { get; set; }
        public bool ExplorerSelectionChangedCacheAddress { get; set; }
        public bool ExplorerHideSearch { get; set; }
        public bool ForceAttachmentsToDisk { get; set; }
        /// <summary>Per account (user id): whether secure send was on in the last compose.</summary>
        public Dictionary<string, bool> WasTorletraLastOn { get; set; } = new Dictionary<string, bool>();
    }
}
