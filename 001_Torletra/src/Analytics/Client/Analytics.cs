/*
 * Events enter through AnalyticsClient.Identify or Track and are wrapped as actions, which
 * BatchingFlushHandler queues. Once 20 have gathered, a background task flushes them; Flush or
 * Dispose instead sends them on the caller's thread. A flush swaps the queue for a fresh list
 * under the lock and has SimpleBatchFactory wrap the actions with the write key.
 * BlockingRequestHandler then stamps sentAt, posts the batch as JSON to the host's v1/batch path
 * with Basic authentication, and throws on a non-success status. The static Analytics holder
 * creates and disposes the one client under a single lock, and Host must be set before Initialize,
 * which passes it to the client.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Torletra.Analytics.Client.Flush;
using Torletra.Analytics.Client.Model;
using Torletra.Analytics.Client.Request;

namespace Torletra.Analytics.Client
{
    /// <summary>The usage-analytics client that AnalyticsManager sends its events through.</summary>
    public static class Analytics
    {
        /// <summary>
        /// Serialises Initialize and SafelyDisposeClientObject, so one cannot replace Client while
        /// the other is disposing it.
        /// </summary>
        private static readonly object Padlock = new object();

        /// <summary>Where batches are posted ({Host}v1/batch).</summary>
        public static string Host { get; set; } = "https://analytics.service.example/";

        /// <summary>
        /// Null until Initialize runs and again after SafelyDisposeClientObject; reading it takes
        /// no lock.
        /// </summary>
        public static AnalyticsClient Client { get; private set; }

        public static void Initialize(string writeKey)
        {
            lock (Padlock)
            {
                // A second call replaces the earlier client without disposing it, so anything
                // still queued there is sent only if that object is flushed.
                Client = new AnalyticsClient(writeKey, Host);
            }
        }

        /// <summary>Sends what is queued and drops the client; errors are swallowed.</summary>
        public static void SafelyDisposeClientObject()
        {
            lock (Padlock)
            {
                try
                {
                    // Dispose flushes the queue with a blocking HTTP post, so this can wait up to
                    // the 30-second timeout; a network or status error is swallowed below and
                    // those actions are dropped.
                    Client?.Dispose();
                }
                catch (Exception)
                {
                    // ignored
                }
                // Cleared even when disposing threw, so a later Initialize starts from a fresh
                // client.
                Client = null;
            }
        }
    }

    /// <summary>Queues identify and track calls and posts them in batches.</summary>
    public class AnalyticsClient : IDisposable
    {
        private readonly IFlushHandler _flushHandler;

        public AnalyticsClient(string writeKey, string host)
        {
            // Each client owns one chain: batching, then the write key attached to each batch,
            // then the HTTP post to host.
            _flushHandler = new BatchingFlushHandler(new SimpleBatchFactory(writeKey), new BlockingRequestHandler(host));
        }

        public void Identify(string userId, Traits traits) => _flushHandler.Process(new Identify(userId, traits));

        public void Track(string userId, string eventName, Torletra.Analytics.Model.Properties properties) => _flushHandler.Process(new Track(userId, eventName, properties));

        public void Flush() => _flushHandler.Flush();

        public void Dispose() => _flushHandler.Dispose();
    }
}

namespace Torletra.Analytics.Client.Flush
{
    internal class SimpleBatchFactory : IBatchFactory
    {
        private readonly string _writeKey;

        public SimpleBatchFactory(string writeKey)
        {
            _writeKey = writeKey;
        }

        public Batch Create(List<BaseAction> actions) => new Batch(_writeKey, actions);
    }

    /// <summary>Keeps actions until FlushAt have gathered (then sends them in the background) or Flush is called.</summary>
    internal class BatchingFlushHandler : IFlushHandler
    {
        /// <summary>
        /// Example: the 20th queued action starts a background flush, while 19 actions stay queued
        /// until Flush or Dispose is called.
        /// </summary>
        public const int FlushAt = 20;
        private readonly IBatchFactory _batchFactory;
        private readonly IRequestHandler _requestHandler;
        private readonly object _lock = new object();
        /// <summary>
        /// Not readonly, because Flush swaps in a new list under the lock and hands the old one to
        /// the request with no further writes.
        /// </summary>
        private List<BaseAction> _queue = new List<BaseAction>();

        public BatchingFlushHandler(IBatchFactory batchFactory, IRequestHandler requestHandler)
        {
            _batchFactory = batchFactory;
            _requestHandler = requestHandler;
        }

        public void Process(BaseAction action)
        {
            bool full;
            lock (_lock)
            {
                _queue.Add(action);
                full = _queue.Count >= FlushAt;
            }
            // The flush runs outside the lock on a thread-pool task, and Process returns without
            // waiting; an exception from the post stays in that task.
            if (full) Task.Run(() => Flush());
        }

        public void Flush()
        {
            List<BaseAction> actions;
            lock (_lock)
            {
                // An empty queue sends nothing, so no empty batch is ever posted.
                if (_queue.Count == 0) return;
                actions = _queue;
                _queue = new List<BaseAction>();
            }
            // Runs outside the lock so that actions can keep being queued during the blocking
            // post; if it throws, the taken actions are not put back.
            _requestHandler.MakeRequest(_batchFactory.Create(actions));
        }

        public void Dispose() => Flush();
    }
}

namespace Torletra.Analytics.Client.Request
{
    /// <summary>Posts a batch as JSON, authenticated with the write key, and waits for the answer.</summary>
    internal class BlockingRequestHandler : IRequestHandler
    {
        /// <summary>
        /// One HttpClient is shared by every handler, and a request that runs past 30 seconds fails
        /// with a timeout.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly string _host;

        public BlockingRequestHandler(string host)
        {
            _host = host;
        }

        public void MakeRequest(Batch batch)
        {
            // Stamped at send time in the round-trip "o" format, separate from each action's own
            // creation timestamp.
            batch.SentAt = DateTime.UtcNow.ToString("o");
            using (var request = new HttpRequestMessage(HttpMethod.Post, _host.TrimEnd('/') + "/v1/batch"))
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(batch), Encoding.UTF8, "application/json");
                // Basic credentials use the write key as the user name with an empty password,
                // i.e. the base64 of "key:".
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(batch.WriteKey + ":")));
                // Blocks the calling thread until the answer arrives, and ConfigureAwait(false)
                // keeps that wait off the caller's synchronisation context;
                // EnsureSuccessStatusCode throws HttpRequestException on a non-2xx status.
                using (var response = Http.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult())
                    response.EnsureSuccessStatusCode();
            }
        }
    }
}
