/*
 * Holds one download's settings and state, and raises events as the manager drives it through its
 * stages. The manager sets State, then File or Exception, and each of these setters feeds the
 * single TaskCompletionSource behind AwaitAsync. A Cancelled state cancels that source. Only the
 * first completion sticks, because the TrySet calls ignore later ones.
 */
using System;
using System.Threading.Tasks;
using PCLStorage;

namespace Prinemex.PCL.Core.Network
{
	public class DownloadImpl : IInternalDownload
	{
		private DownloadState _state;

		private readonly TaskCompletionSource<IFile> _completionSource = new TaskCompletionSource<IFile>();
		private IFile _file;
		private Exception _exception;

		public DownloadImpl(Uri source, Uri destination, DownloadPriority priority, DownloadState state)
		{
			Source = source;
			Destination = destination;
			Priority = priority;
			_state = state;
			// Stored in UTC at construction; DownloadComparer sorts downloads in the same group by
			// this value, older first.
			Creation = DateTime.UtcNow;
		}

		#region IInternalDownload, IDownload

		public event EventHandler Starting;

		public event EventHandler<DownloadStateChangedEventArgs> StateChanged;
		public event EventHandler<DownloadProgressChangedEventArgs> ProgressChanged;

		public event EventHandler Succeeded;
		public event EventHandler<Exception> Failed;

		public event EventHandler Changed;

		public DateTime Creation { get; private set; }

		public Uri Source { get; private set; }

		public Uri Destination { get; internal set; }

		public IAuthentication Authentication { get; internal set; }

		public DownloadPriority Priority { get; internal set; }

		public DownloadState State
		{
			get
			{
				return _state;
			}
			set
			{
				// Events fire on every assignment, even when the value stays the same. Changed
				// fires before StateChanged, so the queue has already re-sorted by the time
				// StateChanged handlers run.
				var previous = _state;
				_state = value;
				OnChanged();
				OnStateChanged(previous);
				if (_state == DownloadState.Cancelled)
				{
					_completionSource.TrySetCanceled();
				}
			}
		}

		public IFile File
		{
			get
			{
				return _file;
			}
			set
			{
				_file = value;
				_completionSource.TrySetResult(_file);
			}
		}

		public Exception Exception
		{
			get
			{
				return _exception;
			}
			set
			{
				_exception = value;
				_completionSource.TrySetException(_exception);
			}
		}

		public Task<IFile> AwaitAsync()
		{
			return _completionSource.Task;
		}

		/// <summary>
		/// Both change methods reject every call, so callers can't alter destination or priority
		/// through IDownload.
		/// </summary>
		public Boolean TryChangeDestination(String destination)
		{
			throw new NotSupportedException();
		}

		public Boolean TryChangePriority(DownloadPriority priority)
		{
			throw new NotSupportedException();
		}
		#endregion IInternalDownload, IDownload

		private void OnChanged()
		{
			// These events have no default handler, so each raiser checks for subscribers first.
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		private void OnStateChanged(DownloadState previous)
		{
			if (StateChanged != null)
			{
				StateChanged(this, new DownloadStateChangedEventArgs { Download = this, PreviousState = previous, NextState = _state });
			}
		}

		/// <summary>
		/// The manager passes bytes written divided by the content length.
		/// </summary>
		public void OnProgressChanged(double progress)
		{
			if (ProgressChanged != null)
			{
				ProgressChanged(this, new DownloadProgressChangedEventArgs(progress));
			}
		}

		public void OnStarting()
		{
			if (Starting != null)
			{
				Starting(this, EventArgs.Empty);
			}
		}

		public void OnSucceeded()
		{
			if (Succeeded != null)
			{
				Succeeded(this, EventArgs.Empty);
			}
		}

		public void OnFailed(Exception e)
		{
			if (Failed != null)
			{
				Failed(this, e);
			}
		}
	}
}
