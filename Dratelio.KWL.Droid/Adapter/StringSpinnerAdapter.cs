/*
 * Feeds a list of texts to a spinner, showing each item in a plain TextView that is reused when
 * Android passes one back. The position of an item also serves as its id.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Dratelio.KWL.Droid.Adapter
{
    /// <summary>
    /// Spinner items from a list of texts.
    /// </summary>
    public class StringSpinnerAdapter : BaseAdapter<string>
    {
        readonly Context _context;
        readonly List<string> _items;
        int _selected;

        public StringSpinnerAdapter(Context context, List<string> items)
        {
            _context = context;
            // The list is kept by reference, so Count and the indexer always read its current
            // contents.
            _items = items;
        }

        public override string this[int position] => _items[position];

        public override int Count => _items.Count;

        public override long GetItemId(int position)
        {
            // Ids are stable only as long as the list keeps its order.
            return position;
        }

        public void setSelectedItem(int position)
        {
            _selected = position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A convertView of any other type is ignored, and a new TextView is made.
            var view = convertView as TextView ?? new TextView(_context);
            view.Text = _items[position];
            return view;
        }
    }
}
