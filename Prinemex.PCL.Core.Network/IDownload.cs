/*
 * Public view of one download: its source, destination, priority, state and outcome, with an event
 * for each stage. AwaitAsync's task ends with the downloaded file, and it faults or cancels when
 * the download fails or is cancelled.
 */
using System;
using System.Threading.Tasks;
using PCLStorage;

namespace Prinemex.PCL.Core.Network
{
	public interface IDownload
	{
		event EventHandler Starting;

		event EventHandler<DownloadStateChangedEventArgs> StateChanged;
		event EventHandler<DownloadProgressChangedEventArgs> ProgressChanged;

		event EventHandler Succeeded;
		event EventHandler<Exception> Failed;

		DateTime Creation { get; }

		Uri Source { get; }

		Uri Destination { get; }

		IAuthentication Authentication { get; }

		DownloadPriority Priority { get; }

		DownloadState State { get; }

		IFile File { get; }

		Exception Exception { get; }

		Task<IFile> AwaitAsync();

		Boolean TryChangeDestination(String destination);

		Boolean TryChangePriority(DownloadPriority priority);
	}
}
