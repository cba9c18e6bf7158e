using System.Collections.Generic;

namespace Torletra.Interfaces
{
    /// <summary>
    /// An ordered list of Tdf objects. Unlike ITrustedDataFormatDictionary, it offers no lookup by
    /// key.
    /// </summary>
    public interface ITrustedDataFormatCollection
    {
        /// <summary>
        /// Gets or sets the trusted data format collection.
        /// </summary>
        /// <value>
        /// The trusted data format collection.
        /// </value>
        IList<Torletra.Tdf> TrustedDataFormatCollection { get; set; }
    }
}
