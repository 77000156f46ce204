/*
 * Carry event data for downloads: a progress value, or one download's previous and next state.
 */
using System;

namespace Prinemex.PCL.Core.Network
{
    public class DownloadProgressChangedEventArgs
    {
        public DownloadProgressChangedEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; private set; }
    }

    public class DownloadStateChangedEventArgs
    {
        /// <summary>
        /// The setters are internal, so only this assembly fills these values.
        /// </summary>
        public IDownload Download { get; internal set; }
        public DownloadState PreviousState { get; internal set; }
        public DownloadState NextState { get; internal set; }
    }
}
