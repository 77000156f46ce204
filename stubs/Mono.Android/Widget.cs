// Stand-in for Android.Widget of Xamarin.Android's Mono.Android binding: plain widgets holding text,
// hint, compound icons, checked state and the events the app uses; layouts are plain view groups.
using System;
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

        internal event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal virtual void Toggle()
        {
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal class CheckedChangeEventArgs : EventArgs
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
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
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

        internal override void AddView(View child, int index)
        {
            base.AddView(child, index);
            var radio = child as RadioButton;
            if (radio == null)
                return;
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
