/*
 * Provides one shared HttpClient for the process, built on first use. It is configured with the
 * user-settings proxy, at most 3 redirects, a 60-minute timeout, and logging exception and
 * response handlers. Download methods read headers first, then copy the body in 81920-byte chunks
 * into a byte array or a stream. They raise progress events at start, every 250 ms, and on
 * completion. A known Content-Length that differs from the bytes read raises an IOException.
 * Uploads go through ProgressableStreamContent, whose events are forwarded to the same
 * TransferProgress event, so every subscriber sees every transfer made through Instance.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using GoogleCustom.Apis.Http;
using GoogleCustom.Apis.Logging;
using Torletra.Extensions;
using Torletra.Services;

namespace Torletra
{
    public class RetryHttpClient : HttpClient
    {
        /// <summary>
        /// Lazy with a factory runs CreateClientFactory once, even if several threads read Instance
        /// first at the same time.
        /// </summary>
        private static readonly Lazy<RetryHttpClient> Lazy = new Lazy<RetryHttpClient>(CreateClientFactory);
        /// <summary>
        /// Taken from ApplicationContext.Logger once, when this type is initialized.
        /// </summary>
        private static readonly ILogger Log = ApplicationContext.Logger.ForType<RetryHttpClient>();

        public static RetryHttpClient Instance => Lazy.Value;

        /// <summary>
        /// Private, so CreateClientFactory is the only place that builds an instance.
        /// </summary>
        private RetryHttpClient(HttpMessageHandler retryDelegatingHandler) : base(retryDelegatingHandler)
        {

        }

        /// <summary>
        /// Hides the base method rather than overriding it, so a call through an HttpClient-typed
        /// reference goes straight to the base.
        /// </summary>
        public new async Task<byte[]> GetByteArrayAsync(string uri)
        {
            return await base.GetByteArrayAsync(uri);
        }

		/// <summary>
		/// Returns 0 for a non-success status, a missing Content-Length header, or any exception,
		/// including cancellation. A 0 therefore does not tell a failure from an unknown length.
		/// </summary>
		public async Task<long> TryGetContentLength(string uri, CancellationToken cancelToken)
		{
			long contentLength = 0;
			try
			{
				// ResponseHeadersRead returns once headers arrive. Disposing the response then
				// drops the body without reading it.
				using (var res = await GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancelToken))
				{
					if (res.IsSuccessStatusCode)
						contentLength = res.Content.Headers.ContentLength.GetValueOrDefault(0);
				}
			}
			catch
			{
			}

			return contentLength;
		}

		/// <summary>
		/// Returns null when the status is not a success. Cancellation during the body read
		/// surfaces as an OperationCanceledException.
		/// </summary>
		public async Task<byte[]> GetByteArrayAsync(string uri, CancellationToken cancelToken)
        {
            byte[] results = null;

            // Must get a response before getting stream ('HttpCompletionOption.ResponseHeadersRead' is much more memory efficient than 'GetAsync(uri)'
            using (var res = await GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancelToken))
            {
                if (res.IsSuccessStatusCode)
                {
                    // A missing header gives 0, which selects the growable MemoryStream path
                    // below.
                    var contentLength = res.Content.Headers.ContentLength.GetValueOrDefault(0);

                    var transferEventArgs = new TransferProgressEventArgs
                                            {
                                                BytesTotal = contentLength,
                                                State = TransferState.DOWNLOAD
                                            };
                    // The first event has BytesProcessed 0 and the total from the header.
                    OnTransferProgress(transferEventArgs);

                    var stream = await res.Content.ReadAsStreamAsync();

                    var buffer = new byte[81920];
                    long totalRead = 0;
		    long kBPerSec;

                    using (var timer = new System.Timers.Timer(250) { AutoReset = true })
                    {
                        long elapsedCount = 0;
                        // Every event shares one args object. Handlers can run on a timer thread
                        // while the read loop continues.
                        timer.Elapsed += (sender, args) =>
                                         {
                                             var bytesProcessed = totalRead;
                                             var intervalCount = ++elapsedCount;
                                             // Example: after 8 ticks (2000 ms) with 3000000 bytes
                                             // read, 3000000 / 2000 = 1500. That is bytes per
                                             // millisecond, reported as kilobytes per second.
                                             kBPerSec = bytesProcessed / (intervalCount * 250);
                                             transferEventArgs.BytesProcessed = bytesProcessed;
                                             transferEventArgs.KiloBytePerSecond = kBPerSec;
                                             OnTransferProgress(transferEventArgs);
                                         };
                        timer.Enabled = true;

                        // With a known length the MemoryStream wraps this fixed array and cannot
                        // grow, so a body longer than Content-Length makes Write throw. An unknown
                        // length (0) uses a growable MemoryStream.
                        var finalbytes = new byte[contentLength];
                        using (var mem = contentLength > 0 ? new MemoryStream(finalbytes, 0, finalbytes.Length, true, true) : new MemoryStream())
                        {
                            int bytesRead;
                            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, cancelToken)) > 0)
                            {
                                totalRead += bytesRead;

                                mem.Write(buffer, 0, bytesRead);
                                // Cancellation is also checked after each chunk has been written.
                                cancelToken.ThrowIfCancellationRequested();
                            }

                            // A body shorter than the stated length ends here. The array is not
                            // returned.
                            if (contentLength > 0 && totalRead != contentLength)
                                throw new IOException(string.Format("The network stream did not read all expected bytes. Expected: {0} TotalRead: {1} Uri: {2}", contentLength, totalRead, uri));

                            // With a known length the stream was created publicly visible, so
                            // GetBuffer returns finalbytes itself, with no copy.
                            results = contentLength > 0 ? mem.GetBuffer() : mem.ToArray();
                        }
                    }

                    // Sent only on the success path, after the timer has been disposed.
                    transferEventArgs.BytesProcessed = totalRead;
                    transferEventArgs.State = TransferState.TRANSFERCOMPLETE;
                    OnTransferProgress(transferEventArgs);
                }
            }

            return results;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it. The result is null when the
        /// status is not a success. On success its position is 0.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string uri, StreamType streamType, CancellationToken cancelToken)
        {
            Stream outStream = null;

            using (var res = await GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancelToken))
            {
                if (res.IsSuccessStatusCode)
                {
                    var contentLength = res.Content.Headers.ContentLength.GetValueOrDefault(0);

                    var transferEventArgs = new TransferProgressEventArgs
                                            {
                                                BytesTotal = contentLength,
                                                State = TransferState.DOWNLOAD
                                            };
                    OnTransferProgress(transferEventArgs);

                    var inStream = await res.Content.ReadAsStreamAsync();

                    var buffer = new byte[81920];

                    long totalRead = 0;
		    long kBPerSec;

                    using (var timer = new System.Timers.Timer(250) { AutoReset = true }) // Interval is 250 milliseconds.
                    {
                        long elapsedCount = 0;
                        // Hook up the Elapsed event for the timer. 
                        timer.Elapsed += (sender, args) =>
                                         {
                                             var bytesProcessed = totalRead;
                                             var intervalCount = ++elapsedCount;
                                             kBPerSec = bytesProcessed / (intervalCount * 250);
                                             transferEventArgs.BytesProcessed = bytesProcessed;
                                             transferEventArgs.KiloBytePerSecond = kBPerSec;
                                             OnTransferProgress(transferEventArgs);
                                         };
                        timer.Enabled = true;

                        // With MEMORYSTREAM, an in-memory buffer is tried first; FILESTREAM always
                        // writes to a temporary file.
                        if (streamType == StreamType.MEMORYSTREAM)
                        {
                            // We catch any runtime exception thown when memory allocation is spiked from too many files being stream downloaded at one time
                            try
                            {
                                // A body with unknown length (0) gets a growable MemoryStream.
                                var finalbytes = new byte[contentLength];
                                outStream = contentLength > 0 ? new MemoryStream(finalbytes, 0, finalbytes.Length, true, true) : new MemoryStream();
                            }
                            catch (Exception ex)
                            {
                                // outStream stays null here, so the file branch below takes over.
                                // Its temporary file is opened with DeleteOnClose, so the file is
                                // removed once the returned stream is closed.
                                Log.Info("RetryHttpClient.GetStreamAsync", ex, "Could not create a memoryStream for content length {0}.", contentLength);
                            }
                        }

                        // If memory stream was not selected or we had an exception from creating the memory stream we create a filestream otherwise we use the memoryStream created above
                        if (streamType == StreamType.FILESTREAM || outStream == null)
                            outStream = new FileStream(System.IO.Path.GetTempFileName(), FileMode.Open, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);

                        int bytesRead;
                        while ((bytesRead = await inStream.ReadAsync(buffer, 0, buffer.Length, cancelToken)) > 0)
                        {
                            totalRead += bytesRead;
                            outStream.Write(buffer, 0, bytesRead);
                            cancelToken.ThrowIfCancellationRequested();
                        }

                        outStream.Flush();

                        // Rewinding lets the caller read from the first byte without seeking.
                        if (outStream.CanSeek) outStream.Position = 0;

                        // The length check runs after the rewind. On a mismatch, the stream is not
                        // returned to the caller.
                        if (contentLength > 0 && totalRead != contentLength)
                            throw new IOException(string.Format("The network stream did not read all expected bytes. Expected: {0} TotalRead: {1} Uri: {2}", contentLength, totalRead, uri));
                    }

                    transferEventArgs.BytesProcessed = totalRead;
                    transferEventArgs.State = TransferState.TRANSFERCOMPLETE;
                    OnTransferProgress(transferEventArgs);
                }
            }

            return outStream;
        }

        /// <summary>
        /// Wraps data in a MemoryStream. Its length is used both for progress totals and as the
        /// Content-Length header.
        /// </summary>
        public async Task<HttpResponseMessage> PutByteArrayAsync(string uri, byte[] data, CancellationToken cancelToken)
        {
            var progressableContent = new ProgressableStreamContent(new MemoryStream(data), data.Length);
            progressableContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            progressableContent.Headers.ContentLength = data.Length;
            // Forwards the content's UPLOAD events to this client's TransferProgress event.
            progressableContent.TransferProgress += OnTransferProgress;
            return await PutAsync(uri, progressableContent, cancelToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Needs a stream that reports Length. It is read from its current position and is disposed
        /// along with the content.
        /// </summary>
        public async Task<HttpResponseMessage> PutByteArrayAsync(string uri, Stream stream, CancellationToken cancelToken)
        {
            var contentLength = stream.Length;
            var progressableContent = new ProgressableStreamContent(stream, contentLength);
            progressableContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            progressableContent.Headers.ContentLength = contentLength;
            progressableContent.TransferProgress += OnTransferProgress;
            return await PutAsync(uri, progressableContent, cancelToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reading ApplicationContext.Proxy may load user settings. Because this runs once, later
        /// proxy changes do not reach Instance.
        /// </summary>
        private static RetryHttpClient CreateClientFactory()
        {
            // Establish an HttpCLient NetworkCredential proxy settings if any were configured in UserSettingsProxy
            var httpClientHandler = ApplicationContext.Proxy.ToHttpClientHandler() ?? new HttpClientHandler();

            // Give controlled redirect behavior to the clients send.
            httpClientHandler.AllowAutoRedirect = true;
            httpClientHandler.MaxAutomaticRedirections = 3; // currently set to allow the console to auto follow once to the accounts console

            // The domain-mapping handler wraps the HttpClientHandler, and both added handlers log
            // through the shared Log.
            var encryptServiceHandler = new GoogleCustom.Apis.Http.TorletraDomainMappingHandler(httpClientHandler);

            encryptServiceHandler.ExceptionHandlers.Add(new ExceptionHandlerLogger(Log, true));
            encryptServiceHandler.UnsuccessfulResponseHandlers.Add(new UnsuccessfulResponseHandler(Log));
            var httpClient = new RetryHttpClient(encryptServiceHandler);

            httpClient.Timeout = TimeSpan.FromMinutes(60);
            return httpClient;
        }

        /// <summary>
        /// Shared by all callers of the singleton, so events from concurrent transfers interleave
        /// on the same subscribers.
        /// </summary>
        public event Action<TransferProgressEventArgs> TransferProgress;

        private void OnTransferProgress(TransferProgressEventArgs e)
        {
            TransferProgress?.Invoke(e);
        }
    }
}
