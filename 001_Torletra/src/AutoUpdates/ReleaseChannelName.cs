/*
 * Three channel names; an unset value reads as STABLE, the default 0.
 */
namespace Torletra.AutoUpdates
{
	public enum ReleaseChannelName
	{
		STABLE,
		ALPHA,
		BETA
	}
}
