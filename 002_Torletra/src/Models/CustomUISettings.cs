using System.Collections.Generic;

namespace Torletra
{
    /// <summary>UI options kept as JSON in the CONFIG registry value "CustomUISettings".</summary>
    public class CustomUISettings
    {
        /// <summary>Milliseconds between the activation wizard's checks (Settings: 5000 to 30000).</summary>
        public int ActivationSearchFrequency { get; set; } = 5000;
        /// <summary>Milliseconds the wizard waits for an authorization (Settings: 2000 to 30000).</summary>
        public int ActivationTimeOut { get; set; } = 30000;
        /// <summary>Milliseconds from a selection change to the reading pane's refresh (Settings: 0 to 10000).</summary>
        public int ExplorerSelectionChangedEventDelay { get; set; } = 1000;
        public bool ExplorerSelectionChangedCacheAddress { get; set; }
        public bool ExplorerHideSearch { get; set; }
        public bool ForceAttachmentsToDisk { get; set; }
        /// <summary>Per account (user id): whether secure send was on in the last compose.</summary>
        public Dictionary<string, bool> WasTorletraLastOn { get; set; } = new Dictionary<string, bool>();
    }
}
