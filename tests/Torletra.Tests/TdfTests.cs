using System;
using Torletra;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Interfaces;
using Xunit;

namespace Torletra.Tests
{
    public class TdfTests
    {
        [Fact]
        public void Tdf11RoundTripKeepsPayloadIvAndPolicy()
        {
            var policyUuid = Guid.NewGuid().ToString();
            var iv = new byte[16];
            new Random(1).NextBytes(iv);
            var payload = new byte[] { 1, 2, 3, 250 };

            var tdf = new Tdf();
            tdf.SetIV(iv);
            tdf.PolicyUUID = policyUuid;
            tdf.SetBase64Payload(payload, true, "Subject", "text/html");
            var xml = tdf.SerializeToString();

            var read = new Tdf(xml);
            Assert.Equal(TDFVERSION.V1_1, read.Version);
            Assert.Equal(policyUuid, read.PolicyUUID);
            Assert.Equal(payload, read.GetBase64Payload());
            Assert.Equal(iv, read.GetIV());
            Assert.True(read.IsBase64PayloadEncrypted());
            Assert.Equal(tdf.Identifier, read.Identifier);

            var tdo = new TdoFactory(new TdoFactoryArgs()).Create(xml, out var version) as TrustedDataObject;
            Assert.Equal(TDFVERSION.V1_1, version);
            Assert.Equal(payload, tdo.Base64BinaryPayload.Value);
        }
    }
}
