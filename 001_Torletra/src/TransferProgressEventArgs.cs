using System;

namespace Torletra
{
    /// <summary>
    /// One instance is reused and mutated for the whole transfer, including from the timer thread.
    /// Copy the fields if they must stay stable.
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        public TransferState State;

        /// <summary>
        /// The total amount of bytes corresponding to the content being transferred.
        /// Will be 0 if length can't be determined.
        /// </summary>
        public long BytesTotal;

        /// <summary>
        /// The current amount of bytes of content transferred so far. Will be 0 if transfer hasn't started.
        /// </summary>
        public long BytesProcessed;

        /// <summary>
        /// The number of bytes remaining to be uploaded/transferred. Will be 0 if unknown.
        /// </summary>
        public long BytesRemaining => this.BytesTotal - this.BytesProcessed;

        /// <summary>
        /// Data Transferred in Kilobytes per Second
        /// </summary>
        public long KiloBytePerSecond;
    }
}
