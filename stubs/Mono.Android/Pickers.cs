// Stand-in for the list, switch and picker widgets of Xamarin.Android's Mono.Android binding that the
// app uses: the list view, the switch, the time picker with its minute wheel, the date picker and its
// dialog, the dialog fragment, the array adapter of a string array, the percent layout of the
// support library, Java's boxed booleans and integers, and the framework's resource ids they need.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            /// <summary>Stand-in: the minute wheel inside a TimePicker (not public on Android).</summary>
            internal const int Minute = 16909115;
        }

        public sealed partial class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Java.Lang
{
    /// <summary>Stand-in: only True is used (the time pickers show 24 hours anyway).</summary>
    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean();
    }

    public sealed class Integer : Object
    {
        readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        public static explicit operator Integer(int value)
        {
            return new Integer(value);
        }

        public static explicit operator int(Integer value)
        {
            return value._value;
        }
    }
}

namespace Android.Widget
{
    /// <summary>Builds one row per adapter item, followed by the footers, when the adapter is set; a
    /// pick by the person at the device taps the row.</summary>
    public class ListView : AdapterView
    {
        readonly List<View> _footers = new List<View>();
        IListAdapter _adapter;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                RemoveAllViews();
                for (int i = 0; i < value.Count; i++)
                    AddView(value.GetView(i, null, this));
                foreach (var footer in _footers)
                    AddView(footer);
                Device.Changed();
            }
        }

        public void AddFooterView(View v)
        {
            _footers.Add(v);
        }

        public int FooterViewsCount => _footers.Count;

        internal override void Select(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count)
                throw new ScreenException("The list has no item " + position);
            Children[position].PerformClick();
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>A wheel of MinValue…MaxValue; with displayed values, it shows them instead.</summary>
    public class NumberPicker : LinearLayout
    {
        string[] _displayed;

        public NumberPicker(Context context) : base(context)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        internal int Value { get; set; }

        public void SetDisplayedValues(string[] displayedValues)
        {
            _displayed = displayedValues;
        }

        internal string Shown => _displayed != null ? _displayed[Value - MinValue] : Value.ToString("00");

        /// <summary>The value that shows the number (the index of its text when the displayed values
        /// are restricted).</summary>
        internal int ValueOf(int number)
        {
            if (_displayed == null)
                return number;
            var index = Array.IndexOf(_displayed, number.ToString("00"));
            if (index < 0)
                throw new ScreenException("The picker offers no " + number.ToString("00") + ", only " + string.Join(", ", _displayed));
            return MinValue + index;
        }
    }

    /// <summary>Shows its time (24 hours); it holds a minute wheel found by the framework id "minute".
    /// The person at the device sets a time with the time command.</summary>
    public class TimePicker : FrameLayout
    {
        readonly NumberPicker _minute;
        int _hour;

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _minute = new NumberPicker(context) { Id = Resource.Id.Minute, MaxValue = 59 };
        }

        public Java.Lang.Integer CurrentHour
        {
            get { return (Java.Lang.Integer)_hour; }
            set { SetTime((int)value, _minute.Value); }
        }

        public Java.Lang.Integer CurrentMinute
        {
            get { return (Java.Lang.Integer)_minute.Value; }
            set { SetTime(_hour, (int)value); }
        }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public void SetIs24HourView(Java.Lang.Boolean is24HourView)
        {
        }

        internal override string StateText => _hour.ToString("00") + ":" + _minute.Shown;

        /// <summary>The minute wheel is found by its id but not shown apart from the time.</summary>
        internal override View FindViewTraversal(int id)
        {
            return id == _minute.Id ? _minute : base.FindViewTraversal(id);
        }

        /// <summary>Stand-in: the minute wheel's value for the minute (throws when not offered).</summary>
        internal int MinuteValue(int minute)
        {
            return _minute.ValueOf(minute);
        }

        /// <summary>As on Android, a change reports the new hour and the minute wheel's value.</summary>
        internal void SetTime(int hour, int minute)
        {
            if (hour == _hour && minute == _minute.Value)
                return;
            _hour = hour;
            _minute.Value = minute;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute));
            Device.Changed();
        }

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    /// <summary>Shows its date.</summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal DateTime Date { get; set; }

        internal override string StateText => Date.ToString("yyyy-MM-dd");
    }

    /// <summary>The items of a string-array resource, each shown as a text row.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context _context;
        readonly string[] _items;

        ArrayAdapter(Context context, string[] items)
        {
            _context = context;
            _items = items;
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
        {
            return new ArrayAdapter(context, context.Resources.GetStringArray(textArrayResId));
        }

        public void SetDropDownViewResource(int resource)
        {
        }

        public override int Count => _items.Length;

        public override Java.Lang.Object GetItem(int position)
        {
            return new Java.Lang.String(_items[position]);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return new TextView(_context) { Text = _items[position] };
        }
    }
}

namespace Android.Support.Percent
{
    public class PercentRelativeLayout : RelativeLayout
    {
        public PercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.App
{
    /// <summary>Show attaches the fragment to the manager's activity and shows the dialog it creates,
    /// on the UI thread after the current work (a committed transaction on Android).</summary>
    public class DialogFragment : Fragment
    {
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public void Show(FragmentManager manager, string tag)
        {
            Device.Post(() =>
            {
                Activity = manager.Host;
                FragmentManager = manager;
                Attached = true;
                OnAttach(Activity);
                OnCreate(null);
                OnCreateDialog(null).Show();
            });
        }
    }

    /// <summary>Shows its date; OK reports it to the listener (the month counted from 0).</summary>
    public class DatePickerDialog : AlertDialog
    {
        readonly DatePicker _picker;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            _picker = new DatePicker(context, null) { Date = new DateTime(year, monthOfYear + 1, dayOfMonth) };
            SetView(_picker);
            Buttons[ButtonPositive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>("OK",
                (sender, e) => listener.OnDateSet(_picker, _picker.Date.Year, _picker.Date.Month - 1, _picker.Date.Day));
            SetButton2("Abbrechen", null);
        }

        /// <summary>Stand-in: the person at the device sets the date and presses OK.</summary>
        internal void Pick(DateTime date)
        {
            _picker.Date = date;
            Press(ButtonPositive);
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}
