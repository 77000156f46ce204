/*
 * Orders downloads in ascending order for the queue. The first key is the state group (Completed,
 * Inactive, Active). Within the Active group, downloads are ordered by priority and then creation
 * time. Every other group is ordered by creation time alone. As a result, active high-priority
 * downloads end up at the end of the list.
 */
using System;
using System.Collections.Generic;
using Prinemex.PCL.Core.Utils;

namespace Prinemex.PCL.Core.Network
{
	internal class DownloadComparer : IComparer<IDownload>
	{
		private static readonly IComparer<IDownload> DOWNLOAD_COMPARER = new DownloadComparer();

		public DownloadComparer()
		{
		}

		/// <summary>
		/// Static so it can be passed as a Comparison&lt;IDownload&gt; delegate to List.Sort.
		/// </summary>
		public static int Comparison(IDownload x, IDownload y)
		{
			return DOWNLOAD_COMPARER.Compare(x, y);
		}

		public int Compare(IDownload x, IDownload y)
		{
			int result;
			// Check down download state over all
			result = CompareByStateGroup(x, y);
			if (result != 0)
			{
				return result;
			}

			// Inner ordering is state group specific
			switch (x.State.GetStateGroup())
			{
				case DownloadStateGroup.Active:
					return CompareActive(x, y);
				default:
				case DownloadStateGroup.Inactive:
					return CompareByCreationDate(x, y);
				case DownloadStateGroup.Completed:
					return CompareByCreationDate(x, y);
			}
		}

		private int CompareActive(IDownload x, IDownload y)
		{
			// First compare by priority
			int result;

			result = CompareByPriority(x, y);
			if (result != 0)
			{
				return result;
			}

			// then creation date
			return CompareByCreationDate(x, y);
		}

		private int CompareByPriority(IDownload x, IDownload y)
		{
			DownloadPriority xp = x.Priority;
			DownloadPriority yp = y.Priority;
			// Low is 0 and High is 2, so High minus Low gives 2 and High sorts after Low; values
			// this small cannot overflow.
			return (int)xp - (int)yp;
		}

		private int CompareByStateGroup(IDownload x, IDownload y)
		{
			DownloadStateGroup xsg = x.State.GetStateGroup();
			DownloadStateGroup ysg = y.State.GetStateGroup();
			return (int)xsg - (int)ysg;
		}

		private int CompareByCreationDate(IDownload x, IDownload y)
		{
			// The earlier creation time sorts first.
			return DateTime.Compare(x.Creation, y.Creation);
		}
	}
}
