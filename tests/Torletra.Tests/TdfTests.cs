/*
 * Checks that TDF documents keep their fields through serialization. Version 1.1 Tdf and TDFv2
 * documents are written and parsed back. A hand-written 1.0 document is parsed by both TdoFactory
 * and Tdf. The expected contract URIs are built from TorletraServiceUris.AcmUri plus
 * "api/policies/{uuid}/contract", so these tests depend on whatever AcmUri is configured when they
 * run.
 */
using System;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Interfaces;
using Xunit;

namespace Torletra.Tests
{
    public class TdfTests
    {
        [Fact]
        public void Tdf11RoundTripKeepsPayloadIvPolicyAndRemoteKey()
        {
            var policyUuid = Guid.NewGuid().ToString();
            var iv = new byte[16];
            // A fixed seed makes the IV the same on every run, so a failure can be reproduced.
            new Random(1).NextBytes(iv);
            var payload = new byte[] { 1, 2, 3, 250 };

            var tdf = new Tdf();
            tdf.SetIV(iv);
            tdf.PolicyUUID = policyUuid;
            // The true argument marks the payload as encrypted, which IsBase64PayloadEncrypted
            // must report after parsing.
            tdf.SetBase64Payload(payload, true, "Subject", "text/html");
            var xml = tdf.SerializeToString();

            var read = new Tdf(xml);
            Assert.Equal(TDFVERSION.V1_1, read.Version);
            Assert.Equal(policyUuid, read.PolicyUUID);
            Assert.Equal(payload, read.GetBase64Payload());
            Assert.Equal(iv, read.GetIV());
            Assert.True(read.IsBase64PayloadEncrypted());
            Assert.Equal(tdf.Identifier, read.Identifier);
            // The contract URI is expected to be derived from AcmUri and the policy UUID.
            Assert.Equal(TorletraServiceUris.AcmUri + "api/policies/" + policyUuid + "/contract", read.GetContractUri());

            // Create reports the detected version through its out parameter; if it returns another
            // type, the as-cast yields null and the next assertion fails with a
            // NullReferenceException.
            var tdo = new TdoFactory(new TdoFactoryArgs()).Create(xml, out var version) as TrustedDataObject;
            Assert.Equal(TDFVERSION.V1_1, version);
            Assert.Equal(payload, tdo.Base64BinaryPayload.Value);
        }

        [Fact]
        public void TdoFactoryFallsBackTo10ForA10Document()
        {
            const string uuid = "0a1b2c3d-0000-1111-2222-333344445555";
            // The URI carries the UUID in upper case while the assertions expect the lower-case
            // form, so reading PolicyUUID must normalize case.
            var xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><tdf:TrustedDataObject xmlns:tdf=\"urn:us:gov:ic:tdf\" tdf:version=\"1.0\" tdf:identifier=\"abc\">"
                      + "<tdf:EncryptionInformation><tdf:KeyAccess><tdf:RemoteStoredKey tdf:protocol=\"torletra-protocol\" tdf:uri=\"https://acm.example/api/policies/" + uuid.ToUpper() + "/contract\" /></tdf:KeyAccess>"
                      + "<tdf:EncryptionMethod tdf:algorithm=\"http://www.w3.org/2001/04/xmlenc#aes256-cbc\" /></tdf:EncryptionInformation>"
                      + "<tdf:Base64BinaryPayload tdf:filename=\"s\" tdf:mediaType=\"text/html\" tdf:encrypted=\"false\">aGk=</tdf:Base64BinaryPayload></tdf:TrustedDataObject>";

            new TdoFactory(new TdoFactoryArgs()).Create(xml, out var version);
            var tdf = new Tdf(xml);

            Assert.Equal(TDFVERSION.V1_0, version);
            Assert.Equal(uuid, tdf.PolicyUUID);
            Assert.Equal(EncryptionAlgorithm.Aes256Cbc, tdf.Algorithm);
            // "aGk=" is Base64 for "hi", and encrypted="false" in the markup is what the following
            // assertion checks.
            Assert.Equal("hi", System.Text.Encoding.UTF8.GetString(tdf.GetBase64Payload()));
            Assert.False(tdf.IsBase64PayloadEncrypted());
            // On this parsed 1.0 document, setting PolicyUUID is expected to throw
            // ArgumentNullException rather than succeed.
            Assert.Throws<ArgumentNullException>(() => tdf.PolicyUUID = uuid);
        }

        [Fact]
        public void Tdf20ManifestRoundTripKeepsWrappedKeyAndReferencePayload()
        {
            var policyUuid = Guid.NewGuid().ToString();
            var wrappedKeyIv = new byte[16];
            var policyIv = new byte[16];
            var wrappedKey = new byte[48];
            // Distinct seeds give the three arrays different contents, so an assertion catches any
            // swap between the two IVs and the key.
            new Random(2).NextBytes(wrappedKeyIv);
            new Random(3).NextBytes(policyIv);
            new Random(4).NextBytes(wrappedKey);

            var tdf = new TDFv2();
            // Argument order is wrapped-key IV, wrapped key, policy IV, then UUID; the policy IV
            // is read back as RemoteKeyIV.
            tdf.SetEncryptionInformation(wrappedKeyIv, wrappedKey, policyIv, policyUuid);
            tdf.SetReferenceValuePayload("report.pdf", "https://storage.example/payload/1", "application/pdf");

            var read = new TDFv2(tdf.SerializeToString());
            var info = read.GetWrappedKeyInfo();
            Assert.Equal(policyUuid, read.PolicyUUID);
            Assert.Equal(tdf.Identifier, read.Identifier);
            Assert.Equal(wrappedKey, info.WrappedKey);
            Assert.Equal(wrappedKeyIv, info.WrappedKeyIV);
            Assert.Equal(policyIv, info.RemoteKeyIV);
            // No algorithm is passed in, yet aes256-cbc is expected, so TDFv2 must apply it by
            // default.
            Assert.Equal("http://www.w3.org/2001/04/xmlenc#aes256-cbc", info.Algorithm);
            Assert.Equal(TorletraServiceUris.AcmUri + "api/policies/" + policyUuid + "/contract", info.RemoteKeyUri);
            var payload = read.GetReferenceValuePayload();
            Assert.Equal("https://storage.example/payload/1", payload.uri);
            Assert.Equal("report.pdf", payload.filename);
            // Encrypted is expected to be true although SetReferenceValuePayload takes no such
            // flag.
            Assert.True(payload.encrypted);
            // A string that is not a valid URI must be rejected with UriFormatException.
            Assert.Throws<UriFormatException>(() => tdf.SetReferenceValuePayload("a", "not a uri", "text/plain"));
        }
    }
}
