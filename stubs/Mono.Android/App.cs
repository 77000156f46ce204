// Stand-in for Android.App of Xamarin.Android's Mono.Android binding: the application object,
// activities, dialogs and native fragments. Their lifecycle is driven by the device
// (Android.Host.Device): it creates the application, starts activities and runs the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Imitates Android's application, activity, dialog and native fragment classes on top of a
    /// device host. Their lifecycle state lives in fields that the host reads and sets, and showing
    /// or dismissing a dialog or changing fragments is reported to the host through Device calls. A
    /// fragment transaction only records replacements until Commit posts it to the UI thread. There
    /// the activity's FragmentManager takes down the fragments in the target container, keeping
    /// them attached when the change goes on the back stack. It then brings the new fragment up to
    /// the activity's current state and rebuilds the options menu. Popping the back stack reverses
    /// one entry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The running application; set by the device before OnCreate.</summary>
        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }
    }

    internal enum ActivityState
    {
        Initial,
        Created,
        Started,
        Resumed,
        Destroyed
    }

    public class Activity : Context
    {
        FrameLayout _content;

        public Activity()
        {
            FragmentManager = new FragmentManager(this);
        }

        public Application Application => Device.App;

        public FragmentManager FragmentManager { get; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual MenuInflater MenuInflater => new MenuInflater();

        public View CurrentFocus { get; internal set; }

        internal bool IsFinishing { get; set; }

        internal ActivityState State { get; set; }

        internal bool NoHistory { get; set; }

        internal Menu OptionsMenu { get; set; }

        /// <summary>Stand-in: the root the content view is placed in.</summary>
        internal FrameLayout Content => _content ?? (_content = new FrameLayout(this));

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnRestart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        /// <summary>Pops the fragment back stack, or finishes the activity when it is empty.</summary>
        public virtual void OnBackPressed()
        {
            if (FragmentManager.BackStackEntryCount > 0)
                FragmentManager.PopBackStack();
            else
                Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>The activity's items, then those of its shown fragments that have a menu.</summary>
        internal void CreateOptionsMenu()
        {
            var menu = new Menu();
            if (!OnCreateOptionsMenu(menu))
                return;
            foreach (var fragment in FragmentManager.Added.Where(f => f.HasOptionsMenu).ToList())
                fragment.OnCreateOptionsMenu(menu, MenuInflater);
            OptionsMenu = menu;
        }

        /// <summary>The activity first; an item it does not take goes to the fragments.</summary>
        internal void SelectOptionsItem(IMenuItem item)
        {
            if (OnOptionsItemSelected(item))
                return;
            foreach (var fragment in FragmentManager.Added.Where(f => f.HasOptionsMenu).ToList())
                if (fragment.OnOptionsItemSelected(item))
                    return;
        }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content.FindViewById<T>(id);
        }

        /// <summary>Callable from any thread; the action has run when this returns.</summary>
        public void RunOnUiThread(Action action)
        {
            // This differs from Android, where a call from another thread only posts the action
            // and returns at once.
            Device.RunOnUiThread(action);
        }

        public void Finish()
        {
            Device.Finish(this);
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        /// <summary>Shown and not dismissed (a hidden dialog still counts, as on Android).</summary>
        public bool IsShowing { get; private set; }

        internal bool Visible { get; private set; }

        internal bool Cancelable { get; private set; } = true;

        internal View ContentView { get; set; }

        public event EventHandler DismissEvent;

        public void Show()
        {
            IsShowing = true;
            Visible = true;
            Device.DialogShown(this);
        }

        public void Hide()
        {
            Visible = false;
            Device.Changed();
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Visible = false;
            Device.DialogDismissed(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            Dismiss();
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.From(Context).Inflate(layoutResID, null);
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int ButtonPositive = -1;
        internal const int ButtonNegative = -2;

        internal readonly SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons =
            new SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        internal string Title { get; set; }

        internal string Message { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetView(View view)
        {
            ContentView = view;
        }

        /// <summary>The negative button.</summary>
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons[ButtonNegative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
        }

        /// <summary>Stand-in: a press runs the button's handler, then dismisses the dialog.</summary>
        internal void Press(int which)
        {
            Buttons[which].Value?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            string _title;
            string _message;
            readonly List<KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>> _buttons =
                new List<KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>>();

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetMessage(int messageId)
            {
                return SetMessage(_context.GetString(messageId));
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.Add(new KeyValuePair<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>(
                    ButtonPositive, new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler)));
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context) { Title = _title };
                dialog.SetMessage(_message);
                foreach (var button in _buttons)
                    dialog.Buttons[button.Key] = button.Value;
                return dialog;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// The style is ignored in this stub, whereas Android switches between a spinner and a
        /// horizontal progress bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Bundle Arguments { get; set; }

        public Activity Activity { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public Content.Res.Resources Resources => Activity.Resources;

        public Context Context => Activity;

        internal View View { get; set; }

        internal bool HasOptionsMenu { get; private set; }

        public string GetString(int resId)
        {
            return Activity.GetString(resId);
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }

        public void SetHasOptionsMenu(bool hasMenu)
        {
            HasOptionsMenu = hasMenu;
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        internal int ContainerId { get; set; }
        internal bool Attached { get; set; }
        internal bool Started { get; set; }
        internal bool Resumed { get; set; }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal readonly List<KeyValuePair<int, Fragment>> Replacements = new List<KeyValuePair<int, Fragment>>();
        internal bool OnBackStack { get; private set; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            Replacements.Add(new KeyValuePair<int, Fragment>(containerViewId, fragment));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored in this stub, whereas Android keeps it on the back stack entry.
            OnBackStack = true;
            return this;
        }

        /// <summary>Runs on the UI thread after the current work, as on Android.</summary>
        public int Commit()
        {
            Device.Post(() => _manager.Execute(this));
            // This stub always returns 0, whereas Android returns the back stack entry's id after
            // AddToBackStack and a negative number otherwise.
            return 0;
        }
    }

    /// <summary>The fragments of one activity: replace into a container view, the back stack and
    /// the fragment lifecycle following the activity's.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        sealed class BackStackEntry
        {
            public int ContainerId;
            public Fragment Added;
            public List<Fragment> Removed;
        }

        readonly Activity _host;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<BackStackEntry> _backStack = new List<BackStackEntry>();

        internal FragmentManager(Activity host)
        {
            _host = host;
        }

        public int BackStackEntryCount => _backStack.Count;

        internal Activity Host => _host;

        internal IEnumerable<Fragment> Added => _added;

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public void PopBackStack()
        {
            Device.Post(PopNow);
        }

        internal void Execute(FragmentTransaction transaction)
        {
            if (_host.State == ActivityState.Destroyed)
                return;
            foreach (var replacement in transaction.Replacements)
            {
                var container = Container(replacement.Key);
                var removed = _added.Where(f => f.ContainerId == replacement.Key).ToList();
                foreach (var fragment in removed)
                {
                    TakeDown(fragment, !transaction.OnBackStack);
                    _added.Remove(fragment);
                }
                BringUp(replacement.Value, replacement.Key, container);
                if (transaction.OnBackStack)
                    _backStack.Add(new BackStackEntry { ContainerId = replacement.Key, Added = replacement.Value, Removed = removed });
            }
            _host.CreateOptionsMenu();
            Device.Changed();
        }

        void PopNow()
        {
            if (_backStack.Count == 0 || _host.State == ActivityState.Destroyed)
                return;
            var entry = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            TakeDown(entry.Added, true);
            _added.Remove(entry.Added);
            var container = Container(entry.ContainerId);
            foreach (var fragment in entry.Removed)
                BringUp(fragment, entry.ContainerId, container);
            _host.CreateOptionsMenu();
            Device.Changed();
        }

        ViewGroup Container(int id)
        {
            var container = _host.FindViewById<View>(id) as ViewGroup;
            if (container == null)
                throw new ArgumentException("No view found for id " + Device.Resources.Table.Name(id) + " for fragment");
            return container;
        }

        void BringUp(Fragment fragment, int containerId, ViewGroup container)
        {
            fragment.ContainerId = containerId;
            _added.Add(fragment);
            if (!fragment.Attached)
            {
                fragment.Attached = true;
                fragment.Activity = _host;
                fragment.FragmentManager = this;
                fragment.OnAttach(_host);
                fragment.OnCreate(null);
            }
            fragment.View = fragment.OnCreateView(_host.LayoutInflater, container, null);
            if (fragment.View != null)
                container.AddView(fragment.View);
            if (_host.State >= ActivityState.Started)
                Start(fragment);
            if (_host.State == ActivityState.Resumed)
                Resume(fragment);
        }

        void TakeDown(Fragment fragment, bool destroy)
        {
            Pause(fragment);
            Stop(fragment);
            fragment.OnDestroyView();
            if (fragment.View != null && fragment.View.ParentGroup != null)
                fragment.View.ParentGroup.RemoveView(fragment.View);
            fragment.View = null;
            if (destroy)
                Destroy(fragment);
        }

        static void Start(Fragment fragment)
        {
            if (fragment.Started)
                return;
            fragment.Started = true;
            fragment.OnStart();
        }

        static void Resume(Fragment fragment)
        {
            if (fragment.Resumed)
                return;
            fragment.Resumed = true;
            fragment.OnResume();
        }

        static void Pause(Fragment fragment)
        {
            if (!fragment.Resumed)
                return;
            fragment.Resumed = false;
            fragment.OnPause();
        }

        static void Stop(Fragment fragment)
        {
            if (!fragment.Started)
                return;
            fragment.Started = false;
            fragment.OnStop();
        }

        static void Destroy(Fragment fragment)
        {
            if (!fragment.Attached)
                return;
            fragment.OnDestroy();
            fragment.OnDetach();
            fragment.Attached = false;
            fragment.Activity = null;
            fragment.FragmentManager = null;
        }

        internal void DispatchStart()
        {
            foreach (var fragment in _added.ToList())
                Start(fragment);
        }

        internal void DispatchResume()
        {
            foreach (var fragment in _added.ToList())
                Resume(fragment);
        }

        internal void DispatchPause()
        {
            foreach (var fragment in _added.ToList())
                Pause(fragment);
        }

        internal void DispatchStop()
        {
            foreach (var fragment in _added.ToList())
                Stop(fragment);
        }

        internal void DispatchDestroy()
        {
            foreach (var fragment in _added.ToList())
                TakeDown(fragment, true);
            foreach (var fragment in _backStack.SelectMany(e => e.Removed))
                Destroy(fragment);
            _added.Clear();
            _backStack.Clear();
        }
    }
}
