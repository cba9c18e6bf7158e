/*
 * Two-value outcome; an unset value reads as Success, the default 0.
 */
namespace Torletra.AutoUpdates
{
	public enum MsiSavedResult
	{
		Success,
		Failure
	}
}
