/*
 * Converts between authorization name strings and PolicyAuthorizationsFlags through one shared
 * lookup table. A list of names folds into one flags value, and a flags value expands back into
 * its names. Unknown and null names add nothing, so ["print", null, "x"] gives Print, while a null
 * list throws from Aggregate. ToList returns the lowercase table keys, and Empty gives an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiteRen.v2.Data;

namespace Torletra.Extensions
{
	public static class PolicyAuthorizations
	{
		/// <summary>
		/// Each name here keys the Flags table below; a new name maps to nothing until it also gets
		/// a table entry.
		/// </summary>
		public const string FORWARD = "forward";
		public const string COPY = "copy";
		public const string PRINT = "print";
		public const string NOAUTH = "no-auth";
		public const string PERSISTENT_PROTECTION = "persistent-protection";
		public const string WATERMARK = "watermark";
		public const string PREVENT_DOWNLOAD = "prevent-download";

		/// <summary>
		/// The keys compare ordinally ignoring case, so "Forward" and "FORWARD" both give Forward.
		/// </summary>
		private static readonly Dictionary<string, PolicyAuthorizationsFlags> Flags = new Dictionary<string, PolicyAuthorizationsFlags>(StringComparer.OrdinalIgnoreCase)
		{
			{ FORWARD, PolicyAuthorizationsFlags.Forward },
			{ COPY, PolicyAuthorizationsFlags.Copy },
			{ PRINT, PolicyAuthorizationsFlags.Print },
			{ NOAUTH, PolicyAuthorizationsFlags.NoAuth },
			{ PERSISTENT_PROTECTION, PolicyAuthorizationsFlags.PersistentProtection },
			{ WATERMARK, PolicyAuthorizationsFlags.Watermark },
			{ PREVENT_DOWNLOAD, PolicyAuthorizationsFlags.PreventDownload }
		};

		/// <summary>The flags of the names given; names that pair with no flag are left out.</summary>
		public static PolicyAuthorizationsFlags ToPolicyAuthorizationsFlags(this IList<string> authorizations) =>
			authorizations.Aggregate(PolicyAuthorizationsFlags.Empty, (flags, name) => Flags.TryGetValue(name ?? string.Empty, out var flag) ? flags | flag : flags);

		/// <summary>The names of the flags set.</summary>
		public static List<string> ToList(this PolicyAuthorizationsFlags flags) =>
			Flags.Where(f => flags.HasFlag(f.Value)).Select(f => f.Key).ToList();
	}
}
