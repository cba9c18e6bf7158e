using System;

namespace Torletra.Services
{
	/// <summary>
	/// Additional interface for indicating offline state.
	/// </summary>
	public interface IServiceReachable
	{
		/// <summary>
		/// Gets a value indicating whether this instance is online.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is online; otherwise, <c>false</c>.
		/// </value>
		Boolean IsOnline { get;set; }
	}
}
