using System;
using System.Linq;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Interfaces;
using Torletra.Util;

namespace Torletra
{
    /// <summary>
    /// Builds version 1.1 trusted data objects from TdoFactoryArgs. Create(string) falls back to
    /// version 1.0 when 1.1 parsing throws.
    /// </summary>
    public class TdoFactory : ITrustedDataObjectFactory
    {
        private readonly TdoFactoryArgs _args;

        public TdoFactory(TdoFactoryArgs tdoFactoryArgs)
        {
            // Throws argument exception if null
            tdoFactoryArgs.ThrowIfNull(nameof (tdoFactoryArgs));
            _args = tdoFactoryArgs;
        }

        public object[] EncryptionInformation(string policyUUID)
        {
            return _args.EncryptionInformationFactory(policyUUID);
        }

        /// <summary>
        ///     Creates a new Trusted Data Object, preinitializing with the directed encryption information.
        /// </summary>
        public object Create(out TDFVERSION versionCreated)
        {
            // Always reported as V1_1, even though the version string written into the object
            // comes from _args.version.
            versionCreated = TDFVERSION.V1_1;
            return new TrustedDataObject
            {
                identifier = Guid.NewGuid().ToString(),
                version = _args.version,
                EncryptionInformation = _args.EncryptionInformation
            };
        }

        /// <summary>
        ///     Creates a new TDO from the passed XML.
        /// </summary>
        /// <param name="xml">XML to deserialize</param>
        /// <param name="versionCreated">out param indicating what TDF version was created form the input string</param>
        public object Create(string xml, out TDFVERSION versionCreated)
        {
            // Stays Unknown when deserialization returns null without throwing.
            versionCreated = TDFVERSION.Unknown;
            object obj;
            try
            {
                obj = xml.Deserialize<TrustedDataObject>();
                if (obj != null)
                    versionCreated = TDFVERSION.V1_1;
            }
            catch
            {
                // The 1.0 fallback runs only when the 1.1 parse throws. If this parse throws too,
                // the exception propagates to the caller.
                obj = xml.Deserialize<GeneratedClasses.v1.TrustedDataObject>();
                if (obj != null)
                    versionCreated = TDFVERSION.V1_0;
            }

            return obj;
        }
    }
}
