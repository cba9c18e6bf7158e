using System;

namespace Torletra.Extensibility
{
	/// <summary>
	/// As a struct it is copied on assignment, so edits to a copy stay local.
	/// </summary>
	public struct TitusEncryptOptions
	{
		// Held as ticks (0 = no expiry): a DateTime? field can't be marshalled to the add-in.
		private long _expirationDateTicks;

		public DateTime? ExpirationDate
		{
			get => _expirationDateTicks == 0 ? (DateTime?)null : new DateTime(_expirationDateTicks, DateTimeKind.Utc);
			set => _expirationDateTicks = value?.Ticks ?? 0;
		}

		public int ExpirationDays
		{
			get;
			set;
		}

		public int ExpirationHours
		{
			get;
			set;
		}

		public bool PreventForwarding
		{
			get;
			set;
		}

		public bool EnableWatermarking
		{
			get;
			set;
		}
		public bool EnableOneClick { get; set; }
	}
}
