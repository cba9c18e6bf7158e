namespace Torletra {

	/// <summary>
	/// State for service object data streaming type.
	/// </summary>
	public enum StreamType {
		/// <summary>
		/// FILESTREAM is 0, so it is the default stream type.
		/// </summary>
		FILESTREAM,
		MEMORYSTREAM
	}

} // namespace Torletra
