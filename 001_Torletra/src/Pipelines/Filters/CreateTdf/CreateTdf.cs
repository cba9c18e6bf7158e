/*
 * Fills in a CreateTdfMsg with a fresh AES key and IV, a policy type chosen by payload kind, and
 * policy keys derived from that key. The key and IV come from running the
 * GenerateRandomKeyAndIVForAES256 filter on a throwaway EncryptMsg.
 */
using Torletra.Interfaces;
using Torletra.Pipelines.Filters.Encrypt;
using Torletra.Pipelines.Messages;
using Torletra.Util;
using System.Threading.Tasks;

namespace Torletra.Pipelines.Filters.CreateTdf
{
    public class CreateTdf : IAsyncFilter<CreateTdfMsg<Tdf>>, IFilter<CreateTdfMsg<Tdf>>
    {
        #region IAsyncFilter<CreateTdfMsg>

        /// <summary>
        /// Calls the synchronous Process directly, so all work is done before the returned task
        /// completes.
        /// </summary>
        public async Task ProcessAsync(CreateTdfMsg<Tdf> message)
        {
            Process(message);
        }

        #endregion

        #region IFilter<CreateTdfMsg>

        public void Process(CreateTdfMsg<Tdf> message)
        {
            // The key filter writes its output into encryptMsg's Key and IV, which are read below.
            var generateKeyFilter = new GenerateRandomKeyAndIVForAES256();
            var encryptMsg = new EncryptMsg();
            generateKeyFilter.Process(encryptMsg);
            if (message is IBase64Payload)
            {
                message.Policy.Type = "email";
            }

            // This check runs after the base64 check, so a message implementing both interfaces
            // ends up with type "file".
            if (message is IReferencValuePayload)
            {
                message.Policy.Type = "file";
            }

            message.TrustedDataFormat.SetIV(encryptMsg.IV);

            // The policy keys are built from the same key that is then stored on the message.
            message.Policy.Keys = Utils.GeneratePolicyKeysProperty(encryptMsg.Key, message.SenderUserSetting);

            message.Key = encryptMsg.Key;
        }

        #endregion
    }
}
