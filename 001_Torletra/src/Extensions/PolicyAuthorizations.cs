namespace Torletra.Extensions
{
	public static class PolicyAuthorizations
	{
		/// <summary>
		/// Lower-case, hyphenated permission names. Each one pairs with a PolicyAuthorizationsFlags
		/// member, for example "no-auth" with NoAuth.
		/// </summary>
		public const string FORWARD = "forward";
		public const string COPY = "copy";
		public const string PRINT = "print";
		public const string NOAUTH = "no-auth";
		public const string PERSISTENT_PROTECTION = "persistent-protection";
		public const string WATERMARK = "watermark";
		public const string PREVENT_DOWNLOAD = "prevent-download";
	}
}
