using System;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// A null or relative Destination is resolved against the default destination.
	/// </summary>
	public class DownloadArgs
	{
		public Uri Source { get; set; }

		public Uri Destination { get; set; }

		public IAuthentication Authentication { get; set; }

		public DownloadPriority Priority { get; set; }
	}
}
