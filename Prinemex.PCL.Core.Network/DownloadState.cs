/*
 * States and their groups; the group order sets DownloadComparer's first key.
 */
namespace Prinemex.PCL.Core.Network
{
	internal enum DownloadStateGroup
	{
		Completed, Inactive, Active
	}

	public enum DownloadState
	{
		Succeeded, Failed, Cancelled,
		Disabled, Paused, InProgress, Halted, Pending
	}
}
