using System;

namespace Torletra.Extensibility
{
	/// <summary>
	/// As a struct it is copied on assignment, so edits to a copy stay local.
	/// </summary>
	public struct TitusEncryptOptions
	{
		public DateTime? ExpirationDate
		{
			get;
			set;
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
