/*
 * Pairs the newest update with earlier ones; the list starts null.
 */
using System.Collections.Generic;

namespace Torletra.AutoUpdates.Models
{
    public class UpdateInformation
    {
        public Update LatestUpdate { get; set; }

        public List<Update> PreviousUpdates { get; set; }
    }
}
