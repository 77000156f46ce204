using Android.Content;
using Android.Widget;

namespace Dratelio.KWL.Droid.Components
{
    /// <summary>
    /// The header of a section of a list.
    /// </summary>
    public class ListLabelView : TextView
    {
        public ListLabelView(Context context) : base(context)
        {
        }

        public string Label
        {
            set { Text = value; }
        }
    }
}
