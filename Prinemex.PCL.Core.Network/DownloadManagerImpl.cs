/*
 * Queues downloads and runs them one at a time on a background loop. StartAsync launches RunAsync,
 * which takes the next waiting download from the sorted queue, streams it over HTTP into a file
 * under its destination folder, and reports overall progress. StopAsync cancels the loop and
 * awaits it. The loop and StopAsync share the token source, the running task and the
 * awaitRemaining flag, so StartAsync must run before StopAsync. Results reach callers through each
 * download's state, its events and its AwaitAsync task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using MetroLog;
using PCLStorage;

namespace Prinemex.PCL.Core.Network
{
	public class DownloadManagerImpl : IDownloadManager
	{
		private static readonly ILogger LOG = LogManagerFactory.DefaultLogManager.GetLogger<DownloadManagerImpl>();

		/// <summary>
		/// Holds every enqueued download, kept sorted by DownloadComparer; the loop takes work from
		/// it and counts its items for overall progress.
		/// </summary>
		private readonly IInternalDownloadQueue _queue = new DownloadQueueImpl();

		private Task _runningTask;
		private CancellationTokenSource _runningTaskStopSwitch;

		private IFolder _defaultDestination;
		/// <summary>
		/// StopAsync writes this and the loop thread reads it; volatile so the loop sees the new
		/// value.
		/// </summary>
		private volatile bool _awaitRemaining;

		public DownloadManagerImpl(String defaultDestination)
		{
			DefaultDestination = defaultDestination;
		}

		#region IInternalDownloadManager

		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event EventHandler Starting = delegate { };
		public event EventHandler<DownloadStateChangedEventArgs> DownloadStateChanged = delegate { };
		public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged = delegate { };

		public event EventHandler<Exception> Aborted = delegate { };
		public event EventHandler Stopped = delegate { };

		/// <summary>
		/// Setting it resolves or creates the folder at once by blocking on file system calls; the
		/// getter returns that folder's Path.
		/// </summary>
		public String DefaultDestination
		{
			get
			{
				return _defaultDestination.Path;
			}
			set
			{
				Preconditions.CheckNotNull(value);
				Preconditions.CheckArgument(!String.IsNullOrWhiteSpace(value), "DefaultDestination is not allowed to be empty.");
				_defaultDestination = CreateFolder(new Uri(value, UriKind.RelativeOrAbsolute));
			}
		}

		public IEnumerable<IDownload> Downloads
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Uses the default destination and Medium priority.
		/// </summary>
		public IDownload Enqueue(String source)
		{
			Preconditions.CheckNotNull(source);
			Preconditions.CheckArgument(!String.IsNullOrWhiteSpace(source), "The download source is not allowed to be empty.");
			return Enqueue(new DownloadArgs
			{
				Source = new Uri(source, UriKind.RelativeOrAbsolute),
				Destination = new Uri(DefaultDestination, UriKind.RelativeOrAbsolute),
				Priority = DownloadPriority.Medium
			});
		}

		public IDownload Enqueue(DownloadArgs args)
		{
			var download = CreateDownload(args);
			_queue.Enqueue(download);
			return download;
		}

		#endregion IInternalDownloadManager

		#region IManageableDownloadManager

		/// <summary>
		/// Returns at once; the loop keeps running until StopAsync cancels it. Calling this again
		/// while the loop runs leaves it as it is.
		/// </summary>
		public Task StartAsync()
		{
			// Only a loop that has finished or never started is replaced; each new loop gets a
			// fresh token source.
			if (_runningTask != null && !_runningTask.IsCompleted)
			{
				return Task.FromResult(true);
			}
			_runningTaskStopSwitch = new CancellationTokenSource();
			// StartNew with an async delegate returns a Task<Task>; Unwrap gives a task that ends
			// when RunAsync itself returns, and StopAsync awaits that task.
			_runningTask = Task.Factory.StartNew(RunAsync, TaskCreationOptions.LongRunning).Unwrap();
			return Task.FromResult(true);
		}

		public Task StopAsync()
		{
			return StopAsync(false);
		}

		public async Task StopAsync(Boolean awaitRemaining)
		{
			// Set before Cancel, so the loop already knows whether to drain the queue when it sees
			// the cancellation.
			_awaitRemaining = awaitRemaining; // Considered being atomic
			_runningTaskStopSwitch.Cancel();
			// A running download isn't interrupted; with awaitRemaining false, the loop ends after
			// the current download or delay finishes.
			await _runningTask;
			_runningTaskStopSwitch = null;
			_runningTask = null;
		}

		private async Task RunAsync()
		{
			try
			{
				// With awaitRemaining set, the loop keeps going past cancellation until nothing is
				// waiting. For example, if it is cancelled with two downloads pending, it
				// processes both, NextWaiting then returns null, and the loop breaks.
				while (!_runningTaskStopSwitch.IsCancellationRequested || _awaitRemaining)
				{
					IInternalDownload download = _queue.NextWaiting();
					if (download != null)
					{
						await ProcessDownload(download);
						var count = _queue.Count();
						var completedCount = _queue.Count(DownloadStateGroup.Completed);
						// Overall progress is the count of completed downloads over all queued
						// downloads; 3 of 4 gives 0.75. The count is at least 1 because the
						// current download is in the queue.
						DownloadProgressChanged(this, new DownloadProgressChangedEventArgs((double)completedCount / count));
					}
					else if (_runningTaskStopSwitch.IsCancellationRequested && _awaitRemaining)
					{
						break;
					}
					else
					{
						// When nothing is waiting, the loop polls again after one second.
						await Task.Delay(1000);
					}
				}
			}
			catch (Exception e)
			{
				// ProcessDownload handles download errors itself, so this catches failures from
				// the queue or from event handlers. The loop then stays stopped until StartAsync
				// runs again.
				LOG.Error("Aborted unexpectedly.", e);
				Aborted(this, e);
			}
		}

		private async Task ProcessDownload(IInternalDownload download)
		{
			var client = new HttpClient();
			Uri uri = download.Source;

			try
			{
				download.OnStarting();
				Starting(download, EventArgs.Empty);
				// Leaving the waiting states keeps NextWaiting from returning this download again;
				// the state change also re-sorts the queue and reaches DownloadStateChanged.
				download.State = DownloadState.InProgress;

				// Authentication
				if (download.Authentication != null)
				{
					// The authenticator may swap the client or the Uri; BasicAuthentication only
					// adds a header.
					var result = download.Authentication.Authenticate(new AuthenticationArgs(client, uri));
					client = result.HttpClient;
					uri = result.Source;
				}

				// ResponseHeadersRead returns once the headers arrive, so the body is streamed
				// into the file. A status other than success throws into the catch below.
				HttpResponseMessage response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead);
				response.EnsureSuccessStatusCode();
				using Stream stream = await response.Content.ReadAsStreamAsync();
				// -1 marks an unknown length when the response has no Content-Length.
				long contentLength = response.Content.Headers.ContentLength ?? DownloadProgressInformation.UnknownContentLength;

				// Always false, so OpenFileAsync replaces any existing file with the same name.
				var resuming = false;

				// Open file
				IFile file = await OpenFileAsync(download, resuming);
				using Stream fileStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite);

				// The buffer is one hundredth of the length, capped at 64 KiB. A length of -1 or
				// under 100 bytes gives 0 and falls back to 64 KiB. For example, 1,000,000 bytes
				// gives 10,000, and 50,000,000 gives 65,536.
				int bufferSize = (int)(contentLength / 100);
				if (bufferSize <= 0 || bufferSize > 0x10000)
				{
					bufferSize = 0x10000;
				}

				// Download
				var buffer = new byte[bufferSize];
				int read;
				long written = 0;
				while ((read = await stream.ReadAsync(buffer, 0, bufferSize)) > 0)
				{
					await fileStream.WriteAsync(buffer, 0, read);
					written += read;
					// Progress is reported only when the length is known.
					if (contentLength > 0)
					{
						download.OnProgressChanged((double)written / contentLength);
					}
				}

				// Closed here so the file is already closed when File completes the awaited task.
				fileStream.Flush();
				fileStream.Dispose();
				stream.Dispose();
				client.Dispose();

				// The state is set before the file or exception completes the awaited task.
				download.State = DownloadState.Succeeded;
				download.File = file;
				download.OnSucceeded();
			}
			catch (Exception e)
			{
				client.Dispose();
				// Same order as on success: state first, then Exception faults the awaited task,
				// then the Failed event fires.
				download.State = DownloadState.Failed;
				download.Exception = e;
				download.OnFailed(e);
			}
		}

		private async Task<IFile> OpenFileAsync(IInternalDownload download, Boolean resuming)
		{
			var fileName = Path.GetFileName(download.Source.AbsolutePath);
			IFolder folder = CreateFolder(download.Destination);
			if (folder == null)
			{
				throw new FileNotFoundException(String.Format("Can't access destination'{0}'.", download.Destination));
			}
			var option = resuming ? CreationCollisionOption.OpenIfExists : CreationCollisionOption.ReplaceExisting;
			return await folder.CreateFileAsync(fileName, option);
		}

		#endregion IManageableDownloadManager

		#region Helpers

		private IInternalDownload CreateDownload(DownloadArgs args)
		{
			// A missing destination becomes DefaultDestination, a relative one is combined under
			// it, and an absolute one is kept.
			Uri destination = args.Destination;
			if (destination == null)
			{
				destination = new Uri(DefaultDestination, UriKind.RelativeOrAbsolute);
			}
			else if (!destination.IsAbsoluteUri)
			{
				destination = new Uri(PortablePath.Combine(DefaultDestination, destination.OriginalString), UriKind.RelativeOrAbsolute);
			}
			var download = new DownloadImpl(args.Source, destination, args.Priority, DownloadState.Pending)
			{
				Authentication = args.Authentication
			};
			// Forwards each download's state changes to DownloadStateChanged, with the manager as
			// sender.
			download.StateChanged += (sender, e) => DownloadStateChanged(this, e);
			return download;
		}

		/// <summary>
		/// Returns the folder if it exists. Otherwise it opens the path's first segment and creates
		/// each later segment in turn; "/a/b/c" with only "/a" present creates "b", then "c".
		/// Blocks on each async call.
		/// </summary>
		private IFolder CreateFolder(Uri path)
		{
			// A plain path such as "/data/dl" is a relative Uri here; only a file Uri has a local path.
			var localPath = path.IsAbsoluteUri ? path.LocalPath : path.OriginalString;
			IFolder folder = FileSystem.Current.GetFolderFromPathAsync(localPath).Result;
			if (folder != null)
			{
				return folder;
			}

			var parts = localPath.Split(new[] { PortablePath.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			if (parts == null || parts.Length <= 0)
			{
				throw new FileNotFoundException(String.Format("The path '{0}' seems to be malformed.", path));
			}

			// The first segment keeps the path's own start, so "/a/b" opens "/a" and a relative
			// "a/b" opens "a" in the current folder.
			var rootPath = localPath.Substring(0, localPath.IndexOf(parts[0]) + parts[0].Length);
			IFolder rootFolder = FileSystem.Current.GetFolderFromPathAsync(rootPath).Result;
			if (rootFolder == null)
			{
				throw new FileNotFoundException(String.Format("Can't reach root folder '{0}'.", rootPath));
			}

			var current = rootFolder;
			for (var i = 1; i < parts.Length; i++)
			{
				String part = parts[i];
				// OpenIfExists reuses segments that already exist.
				current = current.CreateFolderAsync(part, CreationCollisionOption.OpenIfExists).Result;
			}
			return current;
		}

		#endregion Helpers
	}
}
