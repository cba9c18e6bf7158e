/*
 * Seven single-bit authorizations from 1 to 64 that can be combined; for example, Forward | Print
 * = 5. The aliases share these bits.
 */
using System;

namespace MiteRen.v2.Data
{
	[Flags]
	public enum PolicyAuthorizationsFlags
	{
		Empty = 0,
		Forward = 1,
		Copy = 2,
		Print = 4,
		NoAuth = 8,
		PersistentProtection = 16,
		Watermark = 32,
		PreventDownload = 64,

		// The add-in's names for the same authorizations.
		NotRequireAuth = NoAuth,
		ApplyEmbeddedWatermarking = Watermark,
		DisableZipDownloads = PreventDownload
	}
}
