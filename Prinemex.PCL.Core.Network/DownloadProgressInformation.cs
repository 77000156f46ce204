/*
 * Bytes downloaded against total length, where UnknownContentLength (-1) means the response gave
 * no length.
 */
using System;

namespace Prinemex.PCL.Core.Network
{
	public struct DownloadProgressInformation
	{
		public const Int32 UnknownContentLength = -1;

		public Int64 BytesDownloaded;

		public Int64 ContentLength;

		public DownloadProgressInformation(Int64 bytesDownloaded, Int64 contentLength)
		{
			BytesDownloaded = bytesDownloaded;
			ContentLength = contentLength;
		}
	}
}
