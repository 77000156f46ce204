using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Extensions;

namespace Dratelio.KWL.Droid.Adapter
{
    /// <summary>
    /// Spinner items for zones, shown by their names.
    /// </summary>
    public class SpinnerAdapter : BaseAdapter<ZoneName>
    {
        readonly Context _context;
        readonly List<ZoneName> _zones;
        int _selected;

        public SpinnerAdapter(Context context, List<ZoneName> zones)
        {
            _context = context;
            _zones = zones;
        }

        public override ZoneName this[int position] => _zones[position];

        public override int Count => _zones.Count;

        public override long GetItemId(int position)
        {
            return _zones[position].Id;
        }

        public void setSelectedItem(int position)
        {
            _selected = position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(_context);
            view.Text = _zones[position].GetZoneNameByNameValue(_context);
            return view;
        }
    }
}
