/*
 * Keeps one static, process-wide dictionary of TDF_V2_Metadata values keyed by string.
 */
using System.Collections.Generic;
using Torletra.Json.Services;

namespace Torletra
{
  public static class CachedData
  {
    /// <summary>
    /// Get-only, so callers add to and remove from this single instance but cannot replace it.
    /// </summary>
    public static Dictionary<string, TDF_V2_Metadata> TdfMetadataByMessageId { get; } = new();
  }
}
