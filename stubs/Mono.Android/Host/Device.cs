// Stand-in for the Android device runtime that runs a Xamarin.Android app: the UI thread (a looper
// with its synchronization context), the start of the application object and its MainLauncher
// activity, the activity stack and lifecycle, shown dialogs, the record of intents for other apps,
// crashes, and a wait until background work is idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Host
{
    public static class Device
    {
        internal const int ScreenWidth = 1080;
        internal const int IconSize = 72;

        static readonly object Gate = new object();
        static readonly BlockingCollection<KeyValuePair<Action, bool>> Queue = new BlockingCollection<KeyValuePair<Action, bool>>();
        static readonly List<Activity> Stack = new List<Activity>();
        static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly List<Intent> Outside = new List<Intent>();
        static readonly List<string> ToastList = new List<string>();
        static readonly List<Exception> CrashList = new List<Exception>();
        static Thread _ui;
        static HttpWatch _http;
        static int _pending;
        static long _lastChange;
        internal static int AsyncOperations;

        /// <summary>Counts the app starts; work left over from an earlier start is dropped.</summary>
        internal static int Session { get; private set; }

        internal static Application App { get; private set; }

        internal static Content.Res.Resources Resources { get; private set; }

        internal static OS.IBinder WindowToken { get; } = new Token();

        internal static bool IsUiThread => Thread.CurrentThread == _ui;

        internal static Activity TopActivity
        {
            get { lock (Gate) return Stack.LastOrDefault(); }
        }

        /// <summary>Intents for other apps (view a URL, dial, send mail) since the start.</summary>
        public static IReadOnlyList<Intent> OutsideIntents
        {
            get { lock (Gate) return Outside.ToList(); }
        }

        /// <summary>Toasts shown since the start.</summary>
        public static IReadOnlyList<string> Toasts
        {
            get { lock (Gate) return ToastList.ToList(); }
        }

        internal static void ShowToast(string text)
        {
            lock (Gate)
                ToastList.Add(text);
            Changed();
        }

        /// <summary>Exceptions the app did not catch on the UI thread since the start.</summary>
        public static IReadOnlyList<Exception> Crashes
        {
            get { lock (Gate) return CrashList.ToList(); }
        }

        /// <summary>Starts the app in the assembly: makes its files folder, creates its application object, sets
        /// Application.Context, calls OnCreate and starts the activity marked MainLauncher.</summary>
        public static void Start(Assembly app)
        {
            Stop();
            // Android makes the app's private files folder on install; here it is the Personal folder.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            Run(() =>
            {
                Session++;
                Resources = new Content.Res.Resources(new ResourceTable(app));
                var type = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t)
                    && t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
                var ctor = type.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
                try
                {
                    App = (Application)(ctor != null ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(type));
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                Application.Context = App;
                App.OnCreate();
                var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null)
                    throw new InvalidOperationException("No activity with MainLauncher = true in " + app.GetName().Name);
                Launch(new Intent(App, launcher).AddFlags(ActivityFlags.NewTask));
            });
        }

        /// <summary>Destroys all activities and forgets dialogs, intents and crashes.</summary>
        public static void Stop()
        {
            if (_ui == null)
                return;
            Run(() =>
            {
                foreach (var activity in Snapshot().AsEnumerable().Reverse())
                    Destroy(activity);
                Session++;
                lock (Gate)
                {
                    Dialogs.Clear();
                    Outside.Clear();
                    ToastList.Clear();
                    CrashList.Clear();
                }
            });
        }

        /// <summary>Runs the action on the UI thread and returns when it has run; exceptions are
        /// passed on to the caller. A reading action (quiet) does not count as the app's work.</summary>
        internal static void Run(Action action, bool quiet = false)
        {
            EnsureUiThread();
            if (IsUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, quiet);
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        internal static T Run<T>(Func<T> func, bool quiet)
        {
            var result = default(T);
            Run(() => { result = func(); }, quiet);
            return result;
        }

        /// <summary>Waits until the UI queue is empty, no request, async handler or queued pool work
        /// is pending and nothing has changed for quietMs; false when timeoutMs passes first.</summary>
        public static bool WaitIdle(int quietMs = 1500, int timeoutMs = 30000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (true)
            {
                var now = Environment.TickCount64;
                if (Volatile.Read(ref _pending) == 0 && Volatile.Read(ref AsyncOperations) == 0 && Volatile.Read(ref HttpWatch.InFlight) == 0
                    && ThreadPool.PendingWorkItemCount == 0 && now - Interlocked.Read(ref _lastChange) >= quietMs)
                    return true;
                if (now > end)
                    return false;
                Thread.Sleep(20);
            }
        }

        internal static void Post(Action action, bool quiet = false)
        {
            EnsureUiThread();
            Interlocked.Increment(ref _pending);
            if (!quiet)
                Changed();
            Queue.Add(new KeyValuePair<Action, bool>(action, quiet));
        }

        internal static void RunOnUiThread(Action action)
        {
            try
            {
                // Unlike Android's runOnUiThread, which posts the action and returns at once when
                // called off the UI thread, this waits until the action has run. An exception from
                // it is recorded as a crash instead of reaching the caller.
                Run(action);
            }
            catch (Exception e)
            {
                Crash(e);
            }
        }

        internal static void Changed()
        {
            Interlocked.Exchange(ref _lastChange, Environment.TickCount64);
        }

        internal static void Crash(Exception e)
        {
            lock (Gate)
                CrashList.Add(e);
            Console.Error.WriteLine("[device] the app crashed: " + e);
            Changed();
        }

        static void EnsureUiThread()
        {
            lock (Gate)
            {
                if (_ui != null)
                    return;
                _http = new HttpWatch();
                _ui = new Thread(Loop) { IsBackground = true, Name = "main" };
                _ui.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var item in Queue.GetConsumingEnumerable())
            {
                try
                {
                    item.Key();
                }
                catch (Exception e)
                {
                    // Unlike Android, where an uncaught exception on the main thread ends the
                    // app's process, the exception is recorded and the loop goes on with the next
                    // queued item. A TargetInvocationException is unwrapped to its inner exception
                    // first.
                    Crash(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
                finally
                {
                    Interlocked.Decrement(ref _pending);
                    if (!item.Value)
                        Changed();
                }
            }
        }

        static List<Activity> Snapshot()
        {
            lock (Gate)
                return Stack.ToList();
        }

        // ---- activities

        /// <summary>Own activities start on the UI thread after the current work; other intents
        /// are recorded.</summary>
        internal static void StartActivity(Context from, Intent intent)
        {
            if (intent.ActivityType != null && !(from is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            if (from.Session != Session)
                return;
            Post(() => Launch(intent));
        }

        static void Launch(Intent intent)
        {
            // An intent that names no activity class is only recorded and never resolved. So,
            // unlike on Android, no ActivityNotFoundException is thrown when no app could handle
            // it.
            if (intent.ActivityType == null)
            {
                lock (Gate)
                    Outside.Add(intent);
                return;
            }
            var previous = TopActivity;
            // Unlike Android, which keeps tasks apart, this stub has one stack, so NewTask alone
            // changes nothing here. Only NewTask together with ClearTask empties the stack, and
            // the old activities are destroyed after the new one is resumed.
            var cleared = (intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask)
                ? Snapshot() : new List<Activity>();
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            activity.NoHistory = intent.ActivityType.GetCustomAttribute<ActivityAttribute>()?.NoHistory ?? false;
            if (previous != null)
                Pause(previous);
            lock (Gate)
                Stack.Add(activity);
            activity.OnCreate(null);
            activity.State = ActivityState.Created;
            Bring(activity, false);
            if (previous != null)
            {
                Stop(previous);
                if (previous.NoHistory)
                    Destroy(previous);
            }
            foreach (var other in cleared)
                Destroy(other);
        }

        internal static void Finish(Activity activity)
        {
            Post(() =>
            {
                if (activity.State == ActivityState.Destroyed || !Snapshot().Contains(activity))
                    return;
                activity.IsFinishing = true;
                if (activity == TopActivity)
                {
                    Pause(activity);
                    lock (Gate)
                        Stack.Remove(activity);
                    var next = TopActivity;
                    if (next != null)
                        Bring(next, true);
                }
                Destroy(activity);
            });
        }

        static void Bring(Activity activity, bool restart)
        {
            if (restart)
                activity.OnRestart();
            activity.OnStart();
            activity.State = ActivityState.Started;
            activity.FragmentManager.DispatchStart();
            activity.OnResume();
            activity.State = ActivityState.Resumed;
            activity.FragmentManager.DispatchResume();
            if (activity.OptionsMenu == null)
                activity.CreateOptionsMenu();
        }

        static void Pause(Activity activity)
        {
            if (activity.State != ActivityState.Resumed)
                return;
            activity.FragmentManager.DispatchPause();
            activity.OnPause();
            activity.State = ActivityState.Started;
        }

        static void Stop(Activity activity)
        {
            if (activity.State != ActivityState.Started)
                return;
            activity.FragmentManager.DispatchStop();
            activity.OnStop();
            activity.State = ActivityState.Created;
        }

        static void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Destroyed)
                return;
            Pause(activity);
            Stop(activity);
            activity.IsFinishing = true;
            activity.FragmentManager.DispatchDestroy();
            activity.OnDestroy();
            activity.State = ActivityState.Destroyed;
            lock (Gate)
            {
                Stack.Remove(activity);
                Dialogs.RemoveAll(d => d.Context == activity);
            }
        }

        // ---- dialogs

        internal static void DialogShown(Dialog dialog)
        {
            lock (Gate)
                if (!Dialogs.Contains(dialog))
                    Dialogs.Add(dialog);
            Changed();
        }

        internal static void DialogDismissed(Dialog dialog)
        {
            lock (Gate)
                Dialogs.Remove(dialog);
            Changed();
        }

        internal static List<Dialog> VisibleDialogs(Activity activity)
        {
            lock (Gate)
                return Dialogs.Where(d => d.Visible && d.Context == activity).ToList();
        }

        sealed class Token : Java.Lang.Object, OS.IBinder
        {
        }

        /// <summary>Continuations of async handlers started on the UI thread come back to it.</summary>
        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Device.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Run(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref AsyncOperations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref AsyncOperations);
                Changed();
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        /// <summary>Counts the HTTP requests in flight in this process.</summary>
        sealed class HttpWatch : EventListener
        {
            internal static int InFlight;

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http")
                    EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart")
                    Interlocked.Increment(ref InFlight);
                else if (e.EventName == "RequestStop")
                    Interlocked.Decrement(ref InFlight);
                else
                    return;
                Changed();
            }
        }
    }
}
