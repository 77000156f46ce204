// Stand-in for Android.Views of Xamarin.Android's Mono.Android binding: plain view objects with the
// properties and events the app uses, the layout inflater (reading the app's layout files through
// the device's resource table), touch events, windows, options menus and the keyboard service.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float rawX)
        {
            Action = action;
            RawX = rawX;
        }

        public MotionEventActions Action { get; }
        public float RawX { get; }
    }

    public class View : Java.Lang.Object
    {
        EventHandler _click;
        EventHandler<TouchEventArgs> _touch;

        public View(Context context)
        {
            Context = context;
            Right = Device.ScreenWidth;
            Clickable = ClickableByDefault;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var a = attrs as LayoutAttributes;
            if (a == null)
                return;
            Id = a.Id("id");
            Visibility = a.Visibility();
            Enabled = a.Bool("enabled") ?? true;
            Clickable = a.Bool("clickable") ?? ClickableByDefault;
            Background = a.Drawable("background");
        }

        public Context Context { get; }

        public int Id { get; set; } = -1;

        public ViewStates Visibility { get; set; }

        /// <summary>Visible, and so are all its parents.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (ParentGroup == null || ParentGroup.IsShown);

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        internal int Left { get; set; }

        public int Right { get; internal set; }

        internal Drawable Background { get; set; }

        public OS.IBinder WindowToken => Device.WindowToken;

        internal ViewGroup ParentGroup { get; set; }

        internal virtual bool ClickableByDefault => false;

        /// <summary>Stand-in: what the screen shows of a view beyond its text (null: nothing).</summary>
        internal virtual string StateText => null;

        /// <summary>Stand-in: the person at the device picks the item at the position.</summary>
        internal virtual void Select(int position)
        {
            throw new Host.ScreenException(GetType().Name + " is not a list, spinner or slider");
        }

        public event EventHandler Click
        {
            add { _click += value; Clickable = true; }
            remove { _click -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add { _touch += value; }
            remove { _touch -= value; }
        }

        public virtual bool PerformClick()
        {
            if (_click == null)
                return false;
            _click(this, EventArgs.Empty);
            return true;
        }

        public void SetBackgroundDrawable(Drawable d)
        {
            Background = d;
        }

        public void ClearFocus()
        {
            var activity = Context as App.Activity;
            if (activity != null && activity.CurrentFocus == this)
                activity.CurrentFocus = null;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>Touch listeners first (a Xamarin Touch handler consumes the event unless it
        /// clears Handled); otherwise a clickable view takes the event and clicks on Up.</summary>
        internal bool DispatchTouch(MotionEvent e)
        {
            if (_touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                _touch(this, args);
                if (args.Handled)
                    return true;
            }
            if (!Clickable)
                return false;
            if (Enabled && e.Action == MotionEventActions.Up)
            {
                OnTapped();
                PerformClick();
            }
            return true;
        }

        internal virtual void OnTapped()
        {
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
            }
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child.ParentGroup != null)
                throw new InvalidOperationException("The specified child already has a parent.");
            child.ParentGroup = this;
            // An index past the end is appended here, while Android throws
            // IndexOutOfBoundsException for an index greater than the child count; a child that
            // already has a parent gets InvalidOperationException here, not Java's
            // IllegalStateException.
            if (index < 0 || index > Children.Count)
                Children.Add(child);
            else
                Children.Insert(index, child);
        }

        internal void RemoveView(View view)
        {
            if (Children.Remove(view))
                view.ParentGroup = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children)
                child.ParentGroup = null;
            Children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in Children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>Builds views from the app's layout files (Resources/layout).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public static LayoutInflater FromContext(Context context)
        {
            return From(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Resources.Table.Inflate(resource, Context);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The gravity is ignored in this stub, while Android applies it to the window's layout.
        /// </summary>
        public void SetGravity(GravityFlags gravity)
        {
        }

        /// <summary>
        /// Both sizes are ignored in this stub, while Android resizes the window.
        /// </summary>
        public void SetLayout(int width, int height)
        {
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    /// <summary>Stand-in: an entry of an options menu.</summary>
    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title)
        {
            ItemId = id;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; }
        public bool IsVisible { get; set; } = true;

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            Device.Changed();
            return this;
        }
    }

    /// <summary>Stand-in: an options menu.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id)
        {
            return Items.Find(i => i.ItemId == id);
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater()
        {
        }

        /// <summary>
        /// Only menus of this stub's own Menu type are accepted, and any other IMenu fails the
        /// cast, while Android inflates into any menu.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            ((Menu)menu).Items.AddRange(Device.Resources.Table.InflateMenu(menuRes));
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>The stand-in device has no soft keyboard; hiding it always succeeds.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return true;
        }
    }
}
