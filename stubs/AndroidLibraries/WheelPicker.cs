// Stand-in for the WheelPicker binding (Com.Aigestudio.Wheelpicker): holds its items and the
// selected position; when the person at the stand-in device picks an item it raises ItemSelected.
using System;
using System.Collections;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Com.Aigestudio.Wheelpicker
{
    [Register("com/aigestudio/wheelpicker/WheelPicker")]
    public class WheelPicker : View
    {
        int _position;

        public WheelPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IList Data { get; set; }

        /// <summary>Set from code, it moves the wheel without raising ItemSelected.</summary>
        public int SelectedItemPosition
        {
            get { return _position; }
            set { _position = value; }
        }

        public int CurrentItemPosition => _position;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal override string StateText => Data == null || _position >= Data.Count ? "" : "[" + Data[_position] + "] of " + Data.Count
            + " (" + Data[0] + " … " + Data[Data.Count - 1] + ")";

        internal override void Select(int position)
        {
            if (Data == null || position < 0 || position >= Data.Count)
                throw new Android.Host.ScreenException("The wheel has no item " + position);
            _position = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(Data[position]));
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(object p1)
            {
                P1 = p1;
            }

            /// <summary>The item picked.</summary>
            public object P1 { get; }
        }
    }
}
