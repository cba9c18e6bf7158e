using MiteRen.v2.Data;

namespace Torletra.Interfaces
{
	public interface IPolicy
	{
		/// <summary>
		/// The Policy type comes from MiteRen.v2.Data, not from the Torletra namespaces.
		/// </summary>
		Policy Policy { get; set; }
	}
}
