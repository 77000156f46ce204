using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Extensions;

namespace Dratelio.KWL.Droid.Adapter
{
    /// <summary>
    /// Spinner items for zones, shown by their names.
    /// </summary>
    public class SpinnerAdapter : StringSpinnerAdapter
    {
        public SpinnerAdapter(Context context, List<ZoneName> zones)
            : base(context, zones.Select(zone => zone.GetZoneNameByNameValue(context)).ToList())
        {
        }
    }
}
