/*
 * Plain data record for one update: download location, size, SHA-1 hash, and test-only and hotfix
 * flags.
 */
using System;

namespace Torletra.AutoUpdates.Models
{
    public class Update
    {
        public string Version { get; set; }

        public string DownloadUrl { get; set; }

        public int Size { get; set; }

        public bool ForTestOnly { get; set; }

        public bool IsHotfix { get; set; }

        public string Sha1Hash { get; set; }
    }
}
