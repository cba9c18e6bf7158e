/*
 * Contract that takes one whole Batch per MakeRequest call and returns nothing to the caller.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Torletra.Analytics.Client.Model;
using Torletra.Analytics.Client.Request;
using Torletra.Analytics.Model;

namespace Torletra.Analytics.Client.Request
{
    internal interface IRequestHandler
    {
        void MakeRequest(Batch batch);
    }
}
