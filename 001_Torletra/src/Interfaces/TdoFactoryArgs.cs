/*
 * Collects the default settings for building a data object: a policy contract URI pattern, a key
 * protocol name, a format version and an encryption information block. One client configuration
 * flag chooses both the version (2.0 or 1.1) and the matching cipher (GCM or CBC). The constructor
 * fills every property, and the public factory builds a fresh block for any given policy id.
 */
using System;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Util;
using KeyAccessType = Torletra.GeneratedClasses.v1_1.KeyAccessType;
using EncryptionMethodType = Torletra.GeneratedClasses.v1_1.EncryptionMethodType;

namespace Torletra.Interfaces
{
    public class TdoFactoryArgs
    {
        public TdoFactoryArgs()
        {
            // The {0} is later replaced by the policy id, so id abc yields the AcmUri base
            // followed by api/policies/abc/contract.
            acmContractUri = TorletraServiceUris.AcmUri + "api/policies/{0}/contract";
            protocol = "torletra-protocol";
            version = ApplicationContext.ClientConfig.MessageIntegrityAes256Gcm ? "2.0" : "1.1";
            // Must run after acmContractUri and protocol are set, because the factory reads both.
            EncryptionInformation = EncryptionInformationFactory();
        }

        public string acmContractUri { get; protected set; }
        public string version { get; protected set; }
        public string protocol { get; protected set; }

        public object[] EncryptionInformation { get; protected set; }

        public object[] EncryptionInformationFactory(string policyUUID) 
        {
            var keyAccess = new KeyAccessType();
            keyAccess.Items = new object[1];
            keyAccess.Items[0] = new RemoteKeyType
            {
                uri = string.Format(acmContractUri, policyUUID),
                protocol = protocol
            };

            // The block is an untyped array of two items: the key access entry, followed by the
            // encryption method.
            return new object[]
            {
                keyAccess,
                new EncryptionMethodType
                {
                    algorithm = ApplicationContext.ClientConfig.MessageIntegrityAes256Gcm ? "http://www.w3.org/2009/xmlenc11#aes256-gcm" : "http://www.w3.org/2001/04/xmlenc#aes256-cbc"
                }
            };
        }

        private object[] EncryptionInformationFactory()
        {
            return EncryptionInformationFactory(Guid.NewGuid().ToString());
        }
    }
}
