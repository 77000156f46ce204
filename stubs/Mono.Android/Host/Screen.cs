// Stand-in for the person holding the stand-in device: reads the screen as text and acts on it by
// view id name (taps, typing, checking, dialog buttons, menu items, the up arrow and Back).
// A view is named by its id ("openKWLButton"), "name#N" for the N-th of repeated ids, and
// "name:icon" for the icon at the end of a text field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public class ScreenException : Exception
    {
        public ScreenException(string message) : base(message)
        {
        }
    }

    public static class Screen
    {
        /// <summary>The top activity, its toolbar and visible views, its open dialog and menu,
        /// intents for other apps and crashes.</summary>
        public static string Text()
        {
            return Device.Run(Render, true);
        }

        /// <summary>Waits until the screen shows the text; the screen then.</summary>
        public static string WaitFor(string text, int timeoutMs = 30000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (true)
            {
                var screen = Text();
                if (screen.Contains(text))
                    return screen;
                if (Environment.TickCount64 > end)
                    throw new TimeoutException("The screen did not show \"" + text + "\":\n" + screen);
                System.Threading.Thread.Sleep(50);
            }
        }

        public static void Tap(string target)
        {
            Act(target, (view, icon) => TapView(view, icon));
        }

        public static void Type(string id, string text)
        {
            Act(id, (view, icon) =>
            {
                var field = view as EditText;
                if (field == null || !field.Enabled)
                    throw new ScreenException(id + " is not a text field that takes input");
                ((Activity)field.Context).CurrentFocus = field;
                return () => field.Text = text ?? "";
            });
        }

        /// <summary>Taps a check box, switch or radio button (it toggles as on the device).</summary>
        public static void Check(string id)
        {
            Act(id, (view, icon) =>
            {
                if (!(view is CompoundButton) || !view.Enabled)
                    throw new ScreenException(id + " is not a check box, switch or radio button that takes input");
                return TapView(view, false);
            });
        }

        /// <summary>Picks the item at the position of a spinner, list or wheel, or moves a slider.</summary>
        public static void Select(string id, int position)
        {
            Act(id, (view, icon) =>
            {
                if (!view.Enabled)
                    throw new ScreenException(id + " is disabled");
                return () => view.Select(position);
            });
        }

        /// <summary>Sets the date of the open date dialog (whatever the id) and presses its OK.</summary>
        public static void Date(string id, DateTime date)
        {
            Device.Run(() =>
            {
                var dialog = Device.VisibleDialogs(Top()).LastOrDefault() as DatePickerDialog;
                if (dialog == null)
                    throw new ScreenException("No date dialog is open to take " + id);
                Guard(() => dialog.Pick(date));
            });
        }

        /// <summary>Sets hour and minute of a time picker (a restricted minute wheel must offer the
        /// minute).</summary>
        public static void Time(string id, TimeSpan time)
        {
            Act(id, (view, icon) =>
            {
                var picker = view as TimePicker;
                if (picker == null || !picker.Enabled)
                    throw new ScreenException(id + " is not a time field that takes input");
                var minute = picker.MinuteValue(time.Minutes);
                return () => picker.SetTime(time.Hours, minute);
            });
        }

        /// <summary>Chooses an item of the options menu by id name, or "home" for the up arrow.</summary>
        public static void Menu(string id)
        {
            Device.Run(() =>
            {
                var activity = Top();
                if (Device.VisibleDialogs(activity).Count > 0)
                    throw new ScreenException("A dialog is open");
                IMenuItem item;
                if (id == "home")
                {
                    if (!Views(activity.Content).OfType<Support.V7.Widget.Toolbar>().Any(t => t.ShowsUp))
                        throw new ScreenException("There is no up arrow on the screen");
                    item = new MenuItem(Resource.Id.Home, "up");
                }
                else
                {
                    item = activity.OptionsMenu?.Items.FirstOrDefault(i => i.IsVisible && Device.Resources.Table.Name(i.ItemId) == id);
                    if (item == null)
                        throw new ScreenException("The menu has no item " + id);
                }
                Guard(() => activity.SelectOptionsItem(item));
            });
        }

        /// <summary>Presses the positive or negative button of the open dialog.</summary>
        public static void Dialog(string button)
        {
            Device.Run(() =>
            {
                var dialog = Device.VisibleDialogs(Top()).LastOrDefault() as App.AlertDialog;
                var which = button == "positive" ? App.AlertDialog.ButtonPositive : button == "negative" ? App.AlertDialog.ButtonNegative : 0;
                if (dialog == null || !dialog.Buttons.ContainsKey(which))
                    throw new ScreenException("No open dialog has a " + button + " button");
                Guard(() => dialog.Press(which));
            });
        }

        /// <summary>Closes a cancelable dialog, or passes Back to the activity.</summary>
        public static void Back()
        {
            Device.Run(() =>
            {
                var activity = Top();
                var dialog = Device.VisibleDialogs(activity).LastOrDefault();
                if (dialog != null)
                {
                    if (dialog.Cancelable)
                        Guard(dialog.Cancel);
                    return;
                }
                Guard(activity.OnBackPressed);
            });
        }

        static Activity Top()
        {
            var activity = Device.TopActivity;
            if (activity == null)
                throw new ScreenException("The app is not on the screen");
            return activity;
        }

        /// <summary>Finds the view on the UI thread and runs what the action returns; exceptions
        /// of the app are crashes, not errors of the caller.</summary>
        static void Act(string target, Func<View, bool, Action> action)
        {
            Device.Run(() =>
            {
                // An open dialog takes the input: only the views it shows can be used.
                var activity = Top();
                var dialog = Device.VisibleDialogs(activity).LastOrDefault();
                var root = dialog == null ? activity.Content : dialog.ContentView;
                var icon = target.EndsWith(":icon");
                var name = icon ? target.Substring(0, target.Length - 5) : target;
                View view = null;
                if (root == null || !Labels(root).TryGetValue(name, out view))
                    throw new ScreenException(dialog != null ? "A dialog is open: press one of its buttons or go back" : "No view " + name + " on the screen");
                Guard(action(view, icon));
            });
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is ScreenException))
            {
                Device.Crash(e);
            }
        }

        /// <summary>A touch down and up, at the end icon or the middle of the view; a view that
        /// does not take it passes it to its parent.</summary>
        static Action TapView(View view, bool icon)
        {
            if (icon && (!(view is TextView) || ((TextView)view).GetCompoundDrawables()[2] == null))
                throw new ScreenException(view.GetType().Name + " has no icon at its end");
            float x = icon ? view.Right - Device.IconSize / 2 : (view.Left + view.Right) / 2;
            return () =>
            {
                for (var v = view; v != null; v = v.ParentGroup)
                    if (v.DispatchTouch(new MotionEvent(MotionEventActions.Down, x)))
                    {
                        v.DispatchTouch(new MotionEvent(MotionEventActions.Up, x));
                        return;
                    }
            };
        }

        /// <summary>The visible views under root, depth first.</summary>
        static IEnumerable<View> Views(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
                yield break;
            yield return root;
            var group = root as ViewGroup;
            if (group != null)
                foreach (var child in group.Children.ToList())
                    foreach (var view in Views(child))
                        yield return view;
        }

        /// <summary>Visible views by id name; repeated names get #1, #2, …</summary>
        static Dictionary<string, View> Labels(View root)
        {
            var named = Views(root).Where(v => v.Id != -1).ToList();
            var result = new Dictionary<string, View>();
            foreach (var group in named.GroupBy(v => Device.Resources.Table.Name(v.Id)))
            {
                var views = group.ToList();
                for (int i = 0; i < views.Count; i++)
                    result[views.Count == 1 ? group.Key : group.Key + "#" + (i + 1)] = views[i];
            }
            return result;
        }

        static string Render()
        {
            var text = new StringBuilder();
            var activity = Device.TopActivity;
            if (activity == null)
                text.AppendLine("(the app is closed)");
            else
            {
                text.AppendLine("Activity: " + activity.GetType().Name);
                RenderViews(activity.Content, activity, text);
                if (activity.OptionsMenu != null && activity.OptionsMenu.Items.Any(i => i.IsVisible))
                    text.AppendLine("Menu: " + string.Join(", ", activity.OptionsMenu.Items.Where(i => i.IsVisible)
                        .Select(i => Device.Resources.Table.Name(i.ItemId) + " \"" + i.Title + "\"")));
                foreach (var dialog in Device.VisibleDialogs(activity))
                {
                    text.AppendLine("Dialog:");
                    var alert = dialog as App.AlertDialog;
                    if (alert?.Title != null)
                        text.AppendLine("  Title: \"" + alert.Title + "\"");
                    if (alert?.Message != null)
                        text.AppendLine("  Message: \"" + alert.Message + "\"");
                    if (dialog is ProgressDialog)
                        text.AppendLine("  (progress)");
                    if (alert != null && alert.Buttons.Count > 0)
                        text.AppendLine("  Buttons: " + string.Join(", ", alert.Buttons.Select(b =>
                            (b.Key == App.AlertDialog.ButtonPositive ? "positive" : "negative") + " \"" + b.Value.Key + "\"")));
                    if (dialog.ContentView != null)
                        RenderViews(dialog.ContentView, activity, text);
                }
            }
            foreach (var toast in Device.Toasts)
                text.AppendLine("Toast: \"" + toast + "\"");
            foreach (var intent in Device.OutsideIntents)
                text.AppendLine("Opened outside the app: " + intent);
            foreach (var crash in Device.Crashes)
                text.AppendLine("Crash: " + crash.GetType().Name + ": " + crash.Message);
            return text.ToString();
        }

        static void RenderViews(View root, Activity activity, StringBuilder text)
        {
            var labels = Labels(root).ToDictionary(p => p.Value, p => p.Key);
            var fragments = activity.FragmentManager.Added.Where(f => f.View != null).ToDictionary(f => f.View, f => f.GetType().Name);
            Render(root, 1, labels, fragments, text);
        }

        static void Render(View view, int depth, Dictionary<View, string> labels, Dictionary<View, string> fragments, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            string label;
            labels.TryGetValue(view, out label);
            var line = Describe(view, label ?? "-");
            string fragment;
            if (fragments.TryGetValue(view, out fragment))
                line = (line ?? view.GetType().Name) + " «" + fragment + "»";
            if (line != null)
            {
                text.Append(new string(' ', depth * 2)).AppendLine(line);
                depth++;
            }
            var group = view as ViewGroup;
            if (group != null)
                foreach (var child in group.Children.ToList())
                    Render(child, depth, labels, fragments, text);
        }

        /// <summary>One line per view worth showing: type, id name, text or state; null to skip.</summary>
        static string Describe(View view, string label)
        {
            var line = new StringBuilder(view.GetType().Name + " " + label);
            var toolbar = view as Support.V7.Widget.Toolbar;
            var textView = view as TextView;
            if (toolbar != null)
                line.Append(": \"" + toolbar.Title + "\"" + (toolbar.ShowsUp ? " [up: menu home]" : ""));
            else if (textView != null)
            {
                if (label == "-" && textView.Text.Length == 0)
                    return null;
                line.Append(": ");
                var compound = view as CompoundButton;
                if (compound != null)
                    line.Append(compound.Checked ? "[x] " : "[ ] ");
                line.Append("\"" + (textView.IsPassword ? new string('•', textView.Text.Length) : textView.Text) + "\"");
                if (textView.Text.Length == 0 && textView.Hint != null)
                    line.Append(" (hint \"" + textView.Hint + "\")");
                if (textView.GetCompoundDrawables()[2] != null)
                    line.Append(" [icon: tap " + label + ":icon]");
            }
            else if (view.StateText != null)
                line.Append(": " + view.StateText);
            else if (view is ViewGroup && label == "-" && !view.Clickable)
                return null;
            else if (view.GetType() == typeof(View) && label == "-")
                return null;
            if (view.Clickable && !(view is EditText) && !(view is CompoundButton) && !(view is Button))
                line.Append(" (tap)");
            if (!view.Enabled)
                line.Append(" (disabled)");
            if (view.Background != null && !view.Background.Name.StartsWith("#") && !view.Background.Name.StartsWith("@"))
                line.Append(" [background " + view.Background.Name + "]");
            return line.ToString();
        }
    }
}
