using System.Collections.Generic;
using MiteRen.v2.Data;

namespace Torletra.Interfaces
{
	public interface IPolicyCollection
	{
		/// <summary>
		/// The Policy type comes from MiteRen.v2.Data, the same namespace as
		/// PolicyAuthorizationsFlags.
		/// </summary>
		IList<Policy> PolicyCollection { get; set; }
	}
}
