using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines.Filters.Encrypt
{
    /// <summary>Fills an EncryptMsg with a random 256-bit key and a random 128-bit IV.</summary>
    public class GenerateRandomKeyAndIVForAES256 : IFilter<EncryptMsg>
    {
        public void Process(EncryptMsg msg)
        {
            msg.Key = CryptoUtils.GetRandomBytes(32);
            msg.IV = CryptoUtils.GetRandomBytes(16);
        }
    }
}
