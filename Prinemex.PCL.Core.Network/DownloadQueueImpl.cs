using System;
using System.Collections.Generic;
using Prinemex.PCL.Core.Utils;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// A list kept sorted ascending by DownloadComparer, so the highest state group and priority
	/// sit at the end.
	/// </summary>
	internal class DownloadQueueImpl : IInternalDownloadQueue
	{
		private readonly List<IInternalDownload> _downloads = new List<IInternalDownload>();

		public DownloadQueueImpl()
		{
		}

		public void Enqueue(IInternalDownload download)
		{
			Preconditions.CheckNotNull(download);

			// Adding the same download twice is a no-op, so its handler is never attached twice.
			if (_downloads.Contains(download))
			{
				return;
			}

			// Any state change re-sorts the list, so the order stays valid as downloads move
			// between groups.
			download.Changed += HandleDownloadChanged;
			_downloads.Add(download);
			UpdateOrder();
		}

		/// <summary>
		/// Returns null when the last item is not waiting. Otherwise it walks back over the tail of
		/// waiting items with the highest priority and returns the first of that run, which is the
		/// oldest among them.
		/// </summary>
		public IInternalDownload NextWaiting()
		{
			if (_downloads.Count <= 0)
			{
				return null;
			}

			IInternalDownload download = _downloads[_downloads.Count - 1];

			// The list is sorted in ascending order, so just check the bottom elements
			if (!IsWaiting(download))
			{
				return null;
			}

			for (var i = _downloads.Count - 2; i >= 0; i--)
			{
				IInternalDownload current = _downloads[i];
				if (!IsWaiting(current) || current.Priority != download.Priority)
				{
					break;
				}
				else
				{
					download = current;
				}
			}

			return download;
		}

		public int Count()
		{
			return _downloads.Count;
		}

		public int Count(DownloadStateGroup stateGroup)
		{
			var count = 0;
			foreach (IInternalDownload item in _downloads)
			{
				if (stateGroup == item.State.GetStateGroup())
				{
					count++;
				}
			}
			return count;
		}

		private Boolean IsWaiting(IDownload download)
		{
			// Only Pending and Halted count as waiting.
			return download.State == DownloadState.Pending || download.State == DownloadState.Halted;
		}

		private void HandleDownloadChanged(Object sender, EventArgs args)
		{
			UpdateOrder();
		}

		private void UpdateOrder()
		{
			_downloads.Sort(DownloadComparer.Comparison);
		}
	}
}
