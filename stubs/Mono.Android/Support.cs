// Stand-in for the Android support libraries of Xamarin.Android (AppCompat v7, support v4) that the
// app uses: the AppCompat activity with its action bar bound to a toolbar view, the AppCompat
// alert dialog, the toolbar and colour lookup; and Android's own resource id of the up arrow.
using Android.App;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    /// <summary>Shows its title, visibility and up arrow in the toolbar it is bound to.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly Widget.Toolbar _toolbar;

        internal ActionBar(Widget.Toolbar toolbar)
        {
            _toolbar = toolbar;
        }

        public string Title
        {
            get { return _toolbar.Title; }
            set { _toolbar.Title = value; Device.Changed(); }
        }

        public void Show()
        {
            _toolbar.Visibility = ViewStates.Visible;
        }

        public void Hide()
        {
            _toolbar.Visibility = ViewStates.Gone;
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            _toolbar.ShowsUp = showHomeAsUp;
        }
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;

            public Builder(Context context)
            {
                _context = context;
            }

            public AlertDialog Create()
            {
                return new AlertDialog(_context);
            }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Title = (attrs as LayoutAttributes)?.Text("title");
        }

        internal string Title { get; set; }

        internal bool ShowsUp { get; set; }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Android.Content.Context context, int id)
        {
            return context.Resources.GetColor(id);
        }
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
    }
}
