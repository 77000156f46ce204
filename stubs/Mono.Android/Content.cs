// Stand-in for Android.Content of Xamarin.Android's Mono.Android binding: contexts, intents and the
// dialog click arguments. Contexts reach the device (Android.Host.Device) for resources, services
// and starting activities.
using System;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";

        /// <summary>Stand-in: the app start this context belongs to.</summary>
        internal readonly int Session = Device.Session;

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Res.Resources Resources => Device.Resources;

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

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        public Intent(string action)
        {
            Action = action;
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

        public override string ToString()
        {
            var action = Action != null && Action.StartsWith("android.intent.action.") ? Action.Substring(22) : Action;
            return ActivityType != null ? ActivityType.Name : (action + " " + Data).Trim();
        }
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
