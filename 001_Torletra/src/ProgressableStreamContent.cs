/*
 * Wraps a stream as HTTP content that reports upload progress while it is copied to the request
 * stream. On serialization it raises an UPLOAD event with the total length. A 250 ms timer then
 * raises periodic events with bytes sent and rate while a loop copies buffer-sized chunks. A final
 * TRANSFERCOMPLETE event follows. A second serialization rewinds a seekable stream and fails on
 * one that cannot seek.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;

namespace Torletra
{
    public class ProgressableStreamContent : StreamContent
    {
        private const int DefaultBufferSize = 1024;

        private readonly int _bufferSize;
        private readonly Stream _content;
        private readonly long _contentLength;
        /// <summary>
        /// Set by the first serialization. It lets PrepareContent tell a first send from a repeat.
        /// </summary>
        private bool _contentConsumed;

        public ProgressableStreamContent(Stream content, long contentLength) : this(content, DefaultBufferSize, contentLength)
        {
        }
        /// <summary>
        /// contentLength is not checked against the stream; it is reported as given by
        /// TryComputeLength and in every progress event.
        /// </summary>
        public ProgressableStreamContent(Stream content, int bufferSize, long contentLength) : base(content, bufferSize)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException("bufferSize");

            _content = content;
            _bufferSize = bufferSize;
            _contentLength = contentLength;
        }

        public event Action<TransferProgressEventArgs> TransferProgress;

        /// <summary>
        /// Disposing the content also disposes the wrapped stream, so the content owns the stream
        /// it was given.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _content.Dispose();

            base.Dispose(disposing);
        }

        /// <param name="stream">The target stream.</param>
        /// <param name="context">Information about the transport (channel binding token, for example).</param>
        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            Contract.Assert(stream != null);
            // Must run before the copy so that a repeated send starts from position 0.
            PrepareContent();

            // Use the supplied bufferSize for the buffer
            return Task.Run(() =>
            {
                var buffer = new byte[_bufferSize];
                long totalRead = 0;
                long kBPerSec;
                
                // This one args object is reused and mutated for every event, so handlers that
                // keep it see later values.
                var transferEventArgs = new TransferProgressEventArgs
                                        {
                                            BytesTotal = _contentLength,
                                            State = TransferState.UPLOAD
                                        };
                OnTransferProgress(transferEventArgs);

                using (var timer = new Timer(250) { AutoReset = true })
                {
                    long elapsedCount = 0;
                    timer.Elapsed += (sender, args) =>
                                     {
                                         var bytesProcessed = totalRead;
                                         var intervalCount = ++elapsedCount;
                                         // The rate is bytes per elapsed millisecond, which
                                         // approximates kilobytes per second. Example: 4 ticks
                                         // (1000 ms) with 500000 bytes sent gives 500000 / 1000 =
                                         // 500. Integer division drops any fraction.
                                         kBPerSec = bytesProcessed / (intervalCount * 250);
                                         transferEventArgs.BytesProcessed = bytesProcessed;
                                         transferEventArgs.KiloBytePerSecond = kBPerSec;
                                         OnTransferProgress(transferEventArgs);
                                     };
                    timer.Enabled = true;

                    int read;
                    // Reads and writes are synchronous inside Task.Run. The timer handler runs on
                    // a timer thread alongside this loop.
                    while ((read = _content.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        totalRead += read;
                        stream.Write(buffer, 0, read);
                    }
                }

                // Runs after the using block has disposed the timer, and reports the bytes
                // actually copied.
                transferEventArgs.BytesProcessed = totalRead;
                transferEventArgs.State = TransferState.TRANSFERCOMPLETE;
                OnTransferProgress(transferEventArgs);
            });
        }

        /// <summary>
        /// Always reports success with the constructor value, so the client uses it as the body
        /// length.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = _contentLength;
            return true;
        }

        private void OnTransferProgress(TransferProgressEventArgs e)
        {
            TransferProgress?.Invoke(e);
        }

        private void PrepareContent()
        {
            if (_contentConsumed)
            {
                // If the stream can't be reset, throw an InvalidOperationException.
                if (_content.CanSeek)
                {
                    _content.Position = 0;
                }
                else
                {
                    // Reached only on a repeated send of a stream that cannot seek.
                    throw new InvalidOperationException("SR.net_http_content_stream_already_read");
                }
            }

            _contentConsumed = true;
        }
    }
}
