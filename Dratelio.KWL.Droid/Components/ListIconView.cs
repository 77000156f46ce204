using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Dratelio.KWL.Droid.Components
{
    /// <summary>
    /// A row of the screens' lists: its label, its value and, with UseIcon, an icon at its end. A tap
    /// on the icon raises IconClicked when somebody listens to it, any other tap ElementClicked; a
    /// disabled row takes no taps.
    /// </summary>
    public class ListIconView : TextView
    {
        string _label = "";
        string _value = "";
        bool _useIcon;
        int _icon = Resource.Drawable.ic_chevron_right;

        public event EventHandler ElementClicked;
        public event EventHandler IconClicked;

        public ListIconView(Context context) : this(context, null)
        {
        }

        public ListIconView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
            Touch += HandleTouch;
        }

        public string Label
        {
            set { _label = value ?? ""; Show(); }
        }

        public string Value
        {
            set { _value = value ?? ""; Show(); }
        }

        public bool UseIcon
        {
            set { _useIcon = value; Show(); }
        }

        public int Icon
        {
            set { _icon = value; _useIcon = true; Show(); }
        }

        /// <summary>The style id of the value text.</summary>
        public int TextStyle { get; set; }

        void Show()
        {
            Text = _value.Length == 0 ? _label : _label + ": " + _value;
            SetCompoundDrawablesWithIntrinsicBounds(null, null, _useIcon ? Context.GetDrawable(_icon) : null, null);
        }

        void HandleTouch(object sender, TouchEventArgs e)
        {
            if (e.Event.Action != MotionEventActions.Up)
                return;
            var icon = GetCompoundDrawables()[2];
            if (icon != null && IconClicked != null && e.Event.RawX >= Right - icon.Bounds.Width())
                IconClicked(this, EventArgs.Empty);
            else
                ElementClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
