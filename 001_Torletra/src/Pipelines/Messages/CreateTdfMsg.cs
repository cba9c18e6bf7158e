using MiteRen.v2.Data;
using Torletra.Interfaces;
using Torletra.Json.Outlook;

namespace Torletra.Pipelines.Messages
{
    /// <summary>What a TDF is made from: the sender, the policy to register and the key it protects.</summary>
    public class CreateTdfMsg<T> : IUserSettings where T : new()
    {
        public Policy Policy { get; set; } = new Policy { SimplePolicy = new SimplePolicy() };
        public UserSettingsOutlook SenderUserSetting { get; set; }
        public string FileName { get; set; }
        public T TrustedDataFormat { get; set; } = new T();
        /// <summary>The policy key, set when the TDF is created.</summary>
        public byte[] Key { get; set; }
    }

    /// <summary>A mail body sent as a TDF 1.1 with a base64 payload.</summary>
    public class CreateTdfWithBase64PayloadAndRegisterMsg : CreateTdfMsg<Tdf>, IBase64Payload
    {
        public string Payload { get; set; }
        public string MediaType { get; set; } = "text/html";
        public bool Encrypted { get; set; }
    }

    /// <summary>A file sent as a TDF 2.0 whose payload is uploaded to the policy's storage.</summary>
    public class CreateTdfVersion2AndRegisterMsg : CreateTdfMsg<TDFv2>, IReferencValuePayload
    {
        public byte[] Payload { get; set; }
        public string FullPathToFile { get; set; }
        public string MediaType { get; set; }
        public bool Encrypted { get; set; }
    }
}
