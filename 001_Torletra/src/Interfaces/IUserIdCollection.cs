using System.Collections.Generic;

namespace Torletra.Interfaces
{
	/// <summary>
	/// A list of user ids. The setter lets callers replace the whole list at once.
	/// </summary>
	public interface IUserIdCollection
	{
		/// <summary>
		/// Gets or sets the user id collection.
		/// </summary>
		/// <value>
		/// The user id collection.
		/// </value>
		IList<string> UserIdCollection { get; set; }
	}
}
