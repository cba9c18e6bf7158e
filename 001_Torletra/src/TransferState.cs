namespace Torletra
{
	public enum TransferState
	{
		/// <summary>
		/// IDLE is 0, so it is the state before any transfer begins.
		/// </summary>
		IDLE,
		DOWNLOAD,
		UPLOAD,
		WAITING_SERVER_RESPONSE,
		TRANSFERCOMPLETE,
		RetryScheduled,

		// The add-in's names for the same states.
		Downloading = DOWNLOAD,
		Uploading = UPLOAD
	}
}
