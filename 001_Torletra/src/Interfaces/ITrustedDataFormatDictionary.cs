using System.Collections.Generic;

namespace Torletra.Interfaces
{
    /// <summary>
    /// Tdf objects keyed by string. Dictionary rules require each key to be unique and non-null.
    /// </summary>
    public interface ITrustedDataFormatDictionary
    {
        /// <summary>
        ///  Gets the trusted data format dictionary.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, Tdf> TrustedDataFormatDictionary { get; set; }
    }
}
