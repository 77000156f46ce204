using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PCLStorage;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// Default download manager to external objects that can handle downloads with respect to priority and source.
	/// In Contrast to external objects, that have to use the download manager as downloading tool, can
	/// control it, e.g. for globale optimization purpose.
	/// </summary>
	public interface IDownloadManager
	{
		event EventHandler Starting;
		event EventHandler<DownloadStateChangedEventArgs> DownloadStateChanged;
		event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

		event EventHandler<Exception> Aborted;
		event EventHandler Stopped;

		String DefaultDestination { get; set; }

		IEnumerable<IDownload> Downloads { get; }

		IDownload Enqueue(String source);

		IDownload Enqueue(DownloadArgs args);

		/// <summary>
		/// Starts the background processing of the queue.
		/// </summary>
		Task StartAsync();

		Task StopAsync();

		/// <summary>
		/// With true, stopping waits until every waiting download has been handled.
		/// </summary>
		Task StopAsync(Boolean awaitRemaining);
	}

	/// <summary>
	/// The setters the queue and manager use to drive a download's state.
	/// </summary>
	internal interface IInternalDownload : IDownload
	{
		new DownloadState State { get; set; }

		new IFile File { get; set; }

		new Exception Exception { get; set; }

		/// <summary>
		/// Raised on every state set so the queue can re-sort.
		/// </summary>
		event EventHandler Changed;

		void OnStarting();

		void OnProgressChanged(double progress);

		void OnSucceeded();

		void OnFailed(Exception exception);
	}

	internal interface IInternalDownloadQueue
	{
		void Enqueue(IInternalDownload download);

		/// <summary>
		/// Null when no download is waiting.
		/// </summary>
		IInternalDownload NextWaiting();

		Int32 Count();

		Int32 Count(DownloadStateGroup stateGroup);
	}
}
