using System;

namespace Torletra.Interfaces
{
    /// <summary>
    /// TDF3 and TDF4 object creation abstract factory
    /// </summary>
    public interface ITrustedDataObjectFactory
    {
        /// <summary>
        /// Creates a TDF 3.0 or TDF 4.0 object.
        /// </summary>
        /// <param name="versionCreated">The version created.</param>
        /// <returns></returns>
        Object Create(out TDFVERSION versionCreated);

        /// <summary>
        /// Creates TDF 3.0 or TDF 4.0 from Xml Document.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="versionCreated">The version created.</param>
        /// <returns>TDF 3.0 or TDF 4.0 object</returns>
        Object Create(string xml, out TDFVERSION versionCreated);

        /// <summary>
        /// Gets the encryption information serialized.
        /// </summary>
        /// <param name="policyUUID">The policy uuid.</param>
        /// <returns></returns>
        Object[] EncryptionInformation(String policyUUID);
    }
}
