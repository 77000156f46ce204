using Android.Content;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid.Extensions
{
    public static class ZoneNameExtensions
    {
        public static string GetZoneNameByNameValue(this ZoneName zone, Context context)
        {
            return ZoneHelper.GetZoneNameByNameValue(zone, context);
        }
    }

    /// <summary>
    /// Extensions of the list label view; the settings screen imports it.
    /// </summary>
    public static class IListLabelViewExtension
    {
    }
}
