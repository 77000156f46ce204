/*
 * Sorts every download state into one of three groups through an array indexed by the state's
 * integer value, which the static constructor fills once before any lookup.
 */
using System;

namespace Prinemex.PCL.Core.Network
{
    public static class DownloadStateExtensions
    {
        private static readonly DownloadStateGroup[] STATE_GROUP_MAPPING;

        static DownloadStateExtensions()
        {
            // Sizing by the enum's value count assumes its values run from zero without gaps; any
            // state not assigned below keeps the group's default value.
            STATE_GROUP_MAPPING = new DownloadStateGroup[Enum.GetValues(typeof(DownloadState)).Length];
            STATE_GROUP_MAPPING[(int) DownloadState.Succeeded] = DownloadStateGroup.Completed;
            STATE_GROUP_MAPPING[(int) DownloadState.Failed] = DownloadStateGroup.Completed;
            STATE_GROUP_MAPPING[(int) DownloadState.Cancelled] = DownloadStateGroup.Completed;
            STATE_GROUP_MAPPING[(int) DownloadState.Paused] = DownloadStateGroup.Inactive;
            STATE_GROUP_MAPPING[(int) DownloadState.Disabled] = DownloadStateGroup.Inactive;
            STATE_GROUP_MAPPING[(int) DownloadState.InProgress] = DownloadStateGroup.Active;
            STATE_GROUP_MAPPING[(int) DownloadState.Halted] = DownloadStateGroup.Active;
            STATE_GROUP_MAPPING[(int) DownloadState.Pending] = DownloadStateGroup.Active;
        }

        internal static DownloadStateGroup GetStateGroup(this DownloadState state)
        {
            // A value cast from an out-of-range integer throws IndexOutOfRangeException here.
            return STATE_GROUP_MAPPING[(int) state];
        }
    }
}
