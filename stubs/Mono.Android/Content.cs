// Stand-in for Android.Content of Xamarin.Android's Mono.Android binding: contexts, intents and the
// dialog click arguments. Contexts reach the device (Android.Host.Device) for resources, services
// and starting activities.
using System;
using System.Linq;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";

        /// <summary>Stand-in: the app start this context belongs to.</summary>
        internal readonly int Session = Device.Session;

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Res.Resources Resources => Device.Resources;

        public PM.PackageManager PackageManager => new PM.PackageManager();

        public string PackageName => Device.Resources.Table.Manifest("package");

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return Resources.GetDrawable(id);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService:
                    return new Views.InputMethods.InputMethodManager();
                case ConnectivityService:
                    return new Net.ConnectivityManager();
                case LayoutInflaterService:
                    return Views.LayoutInflater.From(this);
                default:
                    return null;
            }
        }

        /// <summary>Own activities are started on the device; other intents are recorded there.</summary>
        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(this, intent);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        readonly System.Collections.Generic.List<string> _extras = new System.Collections.Generic.List<string>();

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public string Action { get; }

        public Net.Uri Data { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        /// <summary>Stand-in: the activity class an explicit intent names.</summary>
        internal Type ActivityType { get; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        /// <summary>Stand-in: the MIME type.</summary>
        internal string Type { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            // Only the part of the name after its last dot is kept, joined to the value as text
            // for ToString; unlike on Android, extras put here cannot be read back from the
            // intent.
            _extras.Add(name.Substring(name.LastIndexOf('.') + 1) + "=" + value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            return PutExtra(name, string.Join(",", value));
        }

        /// <summary>
        /// Gives a short form for the record, unlike Android's "Intent { act=... }" text. An
        /// explicit intent gives just its activity class name. Any other intent gives its action
        /// without the android.intent.action. prefix, then data, type and extras.
        /// </summary>
        public override string ToString()
        {
            var action = Action != null && Action.StartsWith("android.intent.action.") ? Action.Substring(22) : Action;
            if (ActivityType != null)
                return ActivityType.Name;
            var extras = _extras.Count == 0 ? "" : " " + string.Join(" ", _extras.Select(e => e.Replace("\n", " ")));
            return string.Join(" ", new[] { action, Data?.ToString(), Type }.Where(p => !string.IsNullOrEmpty(p))) + extras;
        }
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
