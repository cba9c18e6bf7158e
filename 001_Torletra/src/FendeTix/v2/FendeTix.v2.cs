/*
 * Defines a client for the events endpoint and the JSON types it sends and receives.
 * FendeTixService takes its address from the static TorletraServiceUris.EventsUri. Listen wraps an
 * EventsListenRequest in a ListenRequest, which POSTs it to the root path and expects an
 * EventBundle back. When a call fails, DeserializeError reads the response body as a QuareNex
 * ErrorResponse and turns its error into a RequestError, or wraps any read or parse failure in a
 * GoogleApiException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GoogleCustom;
using GoogleCustom.Apis;
using GoogleCustom.Apis.Discovery;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Json;
using GoogleCustom.Apis.Logging;
using GoogleCustom.Apis.Requests;
using GoogleCustom.Apis.Services;
using Torletra;
using Torletra.Json.Outlook;
using Torletra.Util;
using Newtonsoft.Json;
using QuareNex.v2.Data;
using FendeTix.v2.Data;
using Error = FendeTix.v2.Data.Error;
using Data = FendeTix.v2.Data;

namespace FendeTix.v2
{
    public class FendeTixService : BaseClientService
    {
        public const string Version = "v2";
        public static DiscoveryVersion DiscoveryVersionUsed;
        
        public FendeTixService(Initializer initializer)
            : base(initializer)
        {
        }

        public FendeTixService()
            : this(new BaseClientService.Initializer())
        {
        }

        public override IList<string> Features
        {
            // Builds a new empty array on each read, so the service declares no features.
            get { return new string[0]; }
        }

        public override string Name
        {
            get { return "FendeTix"; }
        }

        public override string BaseUri
        {
            // Reads the static field on every access, so a later change through BaseUriOverride is
            // seen by instances that already exist.
            get { return TorletraServiceUris.EventsUri; }
        }

        public string BaseUriOverride
        {
            get { return TorletraServiceUris.EventsUri; }
            // Writes the static TorletraServiceUris.EventsUri, so the new address applies to every
            // FendeTixService instance and to BaseUri, not just this one.
            set { TorletraServiceUris.EventsUri = value; }
        }

        public override string BasePath
        {
            get { return ""; }
        }

        /// <summary>
        /// Exposes this instance as IClientService for the request constructors.
        /// </summary>
        private IClientService Service
        {
            get { return this; }
        }

        /// <summary>
        /// Only builds the request; nothing is sent until the caller executes it, as EventsService
        /// does with ExecuteAsync.
        /// </summary>
        public virtual ListenRequest Listen(EventsListenRequest body)
        {
            return new ListenRequest(Service, body);
        }

        /// <summary>
        /// Returns null when the body parses but holds no error object; the response is then
        /// reported without Torletra details.
        /// </summary>
        public override async Task<RequestError> DeserializeError(HttpResponseMessage response)
        {
            //Torletra Error response.
            RequestError torletraError = null;

            try
            {
                //Get the data that was received after the request was made.
                var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                //Deserialize the data received.
                var error = Serializer.Deserialize<QuareNex.v2.Data.ErrorResponse>(data);

                //A server error occurred.
                if (error.Error != null)
                {
                    // The status code comes from the HTTP response, not the body, and the body's
                    // error name becomes the Reason of the single entry.
                    torletraError = new RequestError
                    {
                        Code = (int) response.StatusCode,
                        Message = error.Error.Message,
                        Errors = new List<SingleError>
                        {
                            new SingleError
                            {
                                // Domain is the host of the request address, not a value read from
                                // the body.
                                Domain = response.RequestMessage.RequestUri.Host,
                                Message = error.Error.Message,
                                Reason = error.Error.Name
                            }
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the response attached instead of being returned as
                // null. This covers reading the body, parsing it, or a null result from
                // Deserialize reaching error.Error.
                throw new GoogleApiException(Name, "An Error occurred, but a Torletra Error could not be deserialized", ex) { HttpResponse = response };
            }

            return torletraError;
        }

        /// <summary>
        /// Listens for an event for tdf revoke
        /// </summary>
        public sealed class ListenRequest : ClientServiceRequest<EventBundle>
        {
            #region Constructor

            public ListenRequest(IClientService service, EventsListenRequest body)
                : base(service)
            {
                Body = body;

                InitParameters();
            }
            #endregion

            public EventsListenRequest Body { get; set; }
            
            public override string MethodName
            {
                get { return "Listen"; }
            }

            public override string HttpMethod
            {
                get { return "POST"; }
            }

            public override string RestPath
            {
                get
                {
                    // Uses the root path, so the request goes to the base address with only "/"
                    // added.
                    return "/";
                }
            }

            /// <summary>
            /// The returned object is sent as the POST body; its JSON names come from the
            /// JsonProperty attributes, for example listenToIds.
            /// </summary>
            protected override object GetBody()
            {
                return Body;
            }
        }
    }
}
namespace FendeTix.v2.Data
{
    /// <summary>
    /// Error payload of an EventBundle: a message and a name, both of which EventsService logs.
    /// </summary>
    public class Error
    {
        [JsonProperty("message")]
        public virtual string Message { get; set; }

        [JsonProperty("name")]
        public virtual string Name { get; set; }
    }

    /// <summary>
    /// Result of one Listen call: Details carries revoked ids and Error a server-side error, and
    /// EventsService checks both on each bundle.
    /// </summary>
    public class EventBundle
    {
        [JsonProperty("details")]
        public virtual DetailsData Details { get; set; }

        [JsonProperty("error")]
        public virtual Error Error { get; set; }

        [JsonProperty("name")]
        public virtual string Name { get; set; }

        public class DetailsData
        {
            [JsonProperty("revokedIds")]
            public virtual IList<string> RevokedIds { get; set; }
        }
    }

    /// <summary>
    /// Request body listing the ids to watch; EventsService sends its caller's list unchanged on
    /// every retry.
    /// </summary>
    public class EventsListenRequest
    {
        [JsonProperty("listenToIds")]
        public virtual IList<string> ListenToIds { get; set; }
    }
}
