/*
 * Priorities in ascending value; DownloadComparer sorts higher ones later.
 */
namespace Prinemex.PCL.Core.Network
{
	public enum DownloadPriority
	{
		Low, Medium, High
	}
}
