/*
 * Exposes feature flags from a client-config response. With a null response, as in
 * ApplicationContext's default instance, MessageIntegrityAes256Gcm is false and
 * CksInternalIndicator is null.
 */
using GoogleCustom.Apis.Logging;
using QuareNex.v2.Data;

namespace Torletra
{
    public class ClientConfig
    {
        private readonly ClientConfigResponse _response;
        private readonly ILogger log = ApplicationContext.Logger.ForType<ClientConfig>();

        public ClientConfig(ClientConfigResponse response)
        {
            _response = response;
        }

        public bool MessageIntegrityAes256Gcm =>
            _response?.Features != null && _response.Features.MessageIntegrityAes256Gcm;

        public CKSInternalIndicator CksInternalIndicator =>
            _response?.Features?.CksIndicator;
    }
}
