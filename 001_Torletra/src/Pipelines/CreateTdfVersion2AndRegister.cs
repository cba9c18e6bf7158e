/*
 * Protects a file by running four steps in order on one message: fill in the policy, make a random
 * policy key and attach it to the policy, register the policy, then encrypt and upload the file.
 * The policy key is kept in _policyKey between the second and fourth steps, so one instance serves
 * one run. The manifest ends up with the download link and the content key wrapped by the policy
 * key.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Torletra.Pipelines.Filters.CreateTdf;
using Torletra.Pipelines.Filters.Encrypt;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>
    /// Protects a file as a TDF 2.0: registers a file policy holding the policy key, uploads the
    /// payload encrypted with a content key to the policy's storage, and writes the content key,
    /// wrapped with the policy key, into the manifest.
    /// </summary>
    public class CreateTdfVersion2AndRegister : AsyncPipeline<CreateTdfVersion2AndRegisterMsg>
    {
        /// <summary>
        /// Set by CreatePolicyKey and read by EncryptAndUpload, which wraps the content key with
        /// this same key and IV.
        /// </summary>
        private EncryptMsg _policyKey;

        public CreateTdfVersion2AndRegister()
        {
            RegisterAsync(new PopulatePolicy<TDFv2>().ProcessAsync);
            RegisterAsync(CreatePolicyKey);
            // EncryptAndUpload reads msg.Policy.StorageLinks, so they must be filled in by the
            // time this step has run.
            RegisterAsync(new RegisterPolicy<TDFv2>().ProcessAsync);
            RegisterAsync(EncryptAndUpload);
        }

        private Task CreatePolicyKey(CreateTdfVersion2AndRegisterMsg msg)
        {
            _policyKey = new EncryptMsg();
            new GenerateRandomKeyAndIVForAES256().Process(_policyKey);
            msg.Policy.Type = "file";
            msg.Policy.Keys = Utils.GeneratePolicyKeysProperty(_policyKey.Key, msg.SenderUserSetting);
            msg.Key = _policyKey.Key;
            return Task.CompletedTask;
        }

        private async Task EncryptAndUpload(CreateTdfVersion2AndRegisterMsg msg)
        {
            // Bytes already in memory take precedence, and the file on disk is read only when
            // Payload is null. The payload gets its own fresh content key, separate from the
            // policy key.
            var payload = new Encrypt { Msg = { plainBytes = msg.Payload ?? File.ReadAllBytes(msg.FullPathToFile) } };
            new GenerateRandomKeyAndIVForAES256().Process(payload.Msg);
            payload.Execute();

            var storageLinks = msg.Policy.StorageLinks;
            using (var response = await RetryHttpClient.Instance.PutByteArrayAsync(storageLinks.Payload.Upload, payload.Msg.cipherBytes, CancellationToken.None).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"Could not upload the payload. Code: {response.StatusCode}");
            }

            // The 32-byte content key is itself encrypted with the policy key. The manifest
            // receives this wrapped key, the payload IV, the policy IV and the policy UUID.
            var wrap = new Encrypt { Msg = { Key = _policyKey.Key, IV = _policyKey.IV, plainBytes = payload.Msg.Key } };
            wrap.Execute();
            msg.Encrypted = true;
            msg.TrustedDataFormat.SetEncryptionInformation(payload.Msg.IV, wrap.Msg.cipherBytes, _policyKey.IV, msg.Policy.Uuid);
            msg.TrustedDataFormat.SetReferenceValuePayload(msg.FileName, storageLinks.Payload.Download, msg.MediaType);
        }
    }
}
