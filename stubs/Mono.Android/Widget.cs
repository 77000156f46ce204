// Stand-in for Android.Widget of Xamarin.Android's Mono.Android binding: plain widgets holding text,
// hint, compound icons, checked state and the events the app uses; layouts are plain view groups.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string _text = "";
        readonly Drawable[] _compound = new Drawable[4];

        public TextView(Context context) : this(context, null)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var a = attrs as LayoutAttributes;
            if (a == null)
                return;
            _text = a.Text("text") ?? "";
            Hint = a.Text("hint");
            _compound[0] = a.Drawable("drawableLeft") ?? a.Drawable("drawableStart");
            _compound[2] = a.Drawable("drawableRight") ?? a.Drawable("drawableEnd");
            IsPassword = (a.Get("inputType") ?? "").Contains("Password");
        }

        public string Text
        {
            get { return _text; }
            set
            {
                var before = _text.Length;
                _text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before, _text.Length));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.String(_text); }
            set { Text = value?.ToString(); }
        }

        internal string Hint { get; set; }

        internal bool IsPassword { get; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>The screen shows no colours.</summary>
        public void SetTextColor(Graphics.Color color)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            _compound[0] = left;
            _compound[1] = top;
            _compound[2] = right;
            _compound[3] = bottom;
        }

        /// <summary>Left, top, right, bottom; the same drawables each call.</summary>
        public Drawable[] GetCompoundDrawables()
        {
            return (Drawable[])_compound.Clone();
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override bool ClickableByDefault => true;

        internal override void OnTapped()
        {
            var activity = Context as Activity;
            if (activity != null)
                activity.CurrentFocus = this;
        }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override bool ClickableByDefault => true;
    }

    public class CompoundButton : Button
    {
        bool _checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = (attrs as LayoutAttributes)?.Bool("checked") ?? false;
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal virtual void Toggle()
        {
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>A tap checks a radio button; it is unchecked only by another one of its group.</summary>
        internal override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Checking one radio button of the group unchecks the others.</summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            var radio = child as RadioButton;
            if (radio == null)
                return;
            // Android's RadioGroup unchecks the button that was checked before when a radio button
            // that is already checked is added to it. This stub only hooks later check changes, so
            // a checked button added here leaves any other checked button checked.
            radio.CheckedChange += (sender, e) =>
            {
                if (!e.IsChecked)
                    return;
                foreach (var other in Children)
                    if (other != radio && other is RadioButton)
                        ((RadioButton)other).Checked = false;
            };
        }
    }
}

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Drawable = (attrs as LayoutAttributes)?.Drawable("src");
        }

        internal Drawable Drawable { get; set; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override bool ClickableByDefault => true;
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>A toast is recorded on the device and shown on its screen.</summary>
    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            // The context and duration are ignored, so a toast here has no length. On Android the
            // duration sets how long the toast stays on screen.
            return new Toast(text);
        }

        public void Show()
        {
            Device.ShowToast(_text);
        }
    }

    public interface IAdapter
    {
        int Count { get; }

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public interface IListAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>The views built from the adapter read it anew; the screen has changed.</summary>
        public void NotifyDataSetChanged()
        {
            Device.Changed();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            return this[position] as Java.Lang.Object;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemClickEventArgs : EventArgs
        {
        }
    }

    /// <summary>Like Android, a spinner reports its selection once after an adapter is set and after
    /// SetSelection, posted to the UI thread; a pick by the person at the device reports at once.</summary>
    public class Spinner : AdapterView
    {
        ISpinnerAdapter _adapter;

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                SelectedItemPosition = 0;
                PostSelected();
            }
        }

        public int SelectedItemPosition { get; private set; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            PostSelected();
        }

        void PostSelected()
        {
            if (_adapter != null && _adapter.Count > 0)
                Device.Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, SelectedItemPosition, SelectedItemPosition)));
        }

        internal override string StateText
        {
            get
            {
                if (_adapter == null || _adapter.Count == 0)
                    return "(empty)";
                return "[" + ItemText(SelectedItemPosition) + "] of " + string.Join(", ", Enumerable.Range(0, _adapter.Count).Select(ItemText));
            }
        }

        string ItemText(int position)
        {
            var view = _adapter.GetView(position, null, this);
            var text = view as TextView ?? (view as ViewGroup)?.Children.OfType<TextView>().FirstOrDefault();
            return text?.Text ?? position.ToString();
        }

        internal override void Select(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count)
                throw new ScreenException("The spinner has no item " + position);
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
        }
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(int progress, bool fromUser)
        {
            Progress = progress;
            FromUser = fromUser;
        }

        public int Progress { get; }
        public bool FromUser { get; }
    }

    /// <summary>A slider from 0 to Max; the person at the device moves it with select.</summary>
    public class SeekBar : ProgressBar
    {
        int _progress;

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;

        public int Progress
        {
            get { return _progress; }
            set { SetProgress(value, false); }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        void SetProgress(int progress, bool fromUser)
        {
            progress = Math.Max(0, Math.Min(Max, progress));
            if (progress == _progress)
                return;
            _progress = progress;
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, fromUser));
        }

        internal override string StateText => _progress + " of 0…" + Max;

        internal override void Select(int position)
        {
            if (position < 0 || position > Max)
                throw new ScreenException("The slider goes from 0 to " + Max);
            SetProgress(position, true);
        }
    }
}
