using System.Text;
using System.Threading.Tasks;
using Torletra.Pipelines.Filters.CreateTdf;
using Torletra.Pipelines.Messages;
using Torletra.Util;

namespace Torletra.Pipelines
{
    /// <summary>Makes the TDF 1.1 of a mail body and registers its policy, with its key, at the ACM.</summary>
    public class CreateTdfWithBase64PayloadRegisterOnly : AsyncPipeline<CreateTdfWithBase64PayloadAndRegisterMsg>
    {
        public CreateTdfWithBase64PayloadRegisterOnly()
        {
            RegisterAsync(new PopulatePolicy<Tdf>().ProcessAsync);
            RegisterAsync(new CreateTdf().ProcessAsync);
            RegisterAsync(new RegisterPolicy<Tdf>().ProcessAsync);
        }
    }

    /// <summary>Encrypts the mail body (Msg.Payload) with the policy key and puts it in the TDF as its base64 payload.</summary>
    public class UpdateTdfWithBase64PayloadEncrypt : AsyncPipeline<CreateTdfWithBase64PayloadAndRegisterMsg>
    {
        public UpdateTdfWithBase64PayloadEncrypt()
        {
            RegisterAsync(msg =>
            {
                msg.Payload.ThrowIfNull("Payload");
                var encrypt = new Encrypt
                {
                    Msg =
                    {
                        Key = msg.Key,
                        IV = msg.TrustedDataFormat.GetIV(),
                        plainBytes = Encoding.UTF8.GetBytes(msg.Payload)
                    }
                };
                encrypt.Execute();
                msg.Encrypted = true;
                msg.TrustedDataFormat.SetBase64Payload(encrypt.Msg.cipherBytes, true, msg.FileName, msg.MediaType);
                return Task.CompletedTask;
            });
        }
    }
}
