using System.Linq;
using Torletra.Forms;

namespace Torletra
{
    /// <summary>
    /// The ribbon state of one mail item, keyed by its EntryID in AddinModule.MailItemStates.
    /// </summary>
    public class TorletraState
    {
        public static TorletraState Empty => new TorletraState { State = RibbonButtonStates.None };

        public string EntryId { get; set; }

        public RibbonButtonStates State { get; set; }

        /// <summary>
        /// True when every one of the given flags is set.
        /// </summary>
        public bool HasFlags(params RibbonButtonStates[] flags)
        {
            return flags.All(f => (State & f) == f);
        }
    }
}
