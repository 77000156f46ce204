// Stand-in for the small Android types of Xamarin.Android's Mono.Android binding that the app uses:
// runtime handles, OS bundles and build version, network state, URIs, attribute sets, HTML text,
// colours, drawables and the resource tables of the device (Android.Host.Device).
using System;
using System.Collections.Generic;
using System.Net;
using Android.Host;

namespace Android.Runtime
{
    /// <summary>The Java class a bound type stands for (used to inflate it from a layout).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutInt(string key, int value)
        {
            _values[key] = value;
        }

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        public void PutBoolean(string key, bool value)
        {
            _values[key] = value;
        }

        /// <summary>false when the key holds no bool.</summary>
        public bool GetBoolean(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is bool && (bool)value;
        }

        /// <summary>0 when the key holds no int.</summary>
        public int GetInt(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        /// <summary>null when the key holds no string.</summary>
        public string GetString(string key)
        {
            object value;
            _values.TryGetValue(key, out value);
            return value as string;
        }
    }

    public class PersistableBundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        N = 24,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always API level 28 (P) in this stub; on Android, SdkInt is the API level of the
            /// device the app runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public enum ConnectivityType
    {
        Wifi = 1
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type)
        {
            Type = type;
        }

        public ConnectivityType Type { get; }
    }

    /// <summary>The stand-in device is connected by Wi-Fi.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Always a new Wi-Fi NetworkInfo in this stub, so the app never sees the offline case;
        /// Android's ActiveNetworkInfo is null when no network is active.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo(ConnectivityType.Wifi);
    }
}

namespace Android.Util
{
    /// <summary>The attributes of one element of a layout file.</summary>
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; internal set; }
    }

    public static class Patterns
    {
        public static readonly Java.Util.Regex.Pattern EmailAddress = Java.Util.Regex.Pattern.Compile(
            "[a-zA-Z0-9\\+\\.\\_\\%\\-\\+]{1,256}\\@[a-zA-Z0-9][a-zA-Z0-9\\-]{0,64}(\\.[a-zA-Z0-9][a-zA-Z0-9\\-]{0,25})+");
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public class TextChangedEventArgs : System.EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    /// <summary>HTML becomes plain text: line breaks and paragraphs are kept, other tags dropped.</summary>
    public static class Html
    {
        sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string _text;

            public Spanned(string text)
            {
                _text = text;
            }

            public override string ToString()
            {
                return _text;
            }
        }

        public static ISpanned FromHtml(string source)
        {
            var text = System.Text.RegularExpressions.Regex.Replace(source ?? "", "\\s+", " ");
            text = System.Text.RegularExpressions.Regex.Replace(text, "<br\\s*/?>\\s*", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "\\s*</?(p|div|li|ul|ol|h\\d)\\b[^>]*>\\s*", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");
            return new Spanned(WebUtility.HtmlDecode(text).Trim());
        }
    }
}

namespace Android.Text.Method
{
    public class LinkMovementMethod : Java.Lang.Object
    {
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }

    public class Rect : Java.Lang.Object
    {
        readonly int _left;
        readonly int _right;

        /// <summary>
        /// Top and bottom are dropped in this stub, so only Width can be read; Android's Rect keeps
        /// all four edges and also gives Height.
        /// </summary>
        public Rect(int left, int top, int right, int bottom)
        {
            _left = left;
            _right = right;
        }

        public int Width()
        {
            return _right - _left;
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable of the app's resources: its name and bounds; nothing is drawn.</summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name)
        {
            Name = name;
            Bounds = new Graphics.Rect(0, 0, Device.IconSize, Device.IconSize);
        }

        /// <summary>Stand-in: the resource name (or colour) the drawable was made from.</summary>
        internal string Name { get; }

        public Graphics.Rect Bounds { get; }

        public Drawable Mutate()
        {
            return this;
        }

        /// <summary>
        /// Empty in this stub: the colour and mode are ignored, whereas on Android the filter tints
        /// what the drawable draws.
        /// </summary>
        public void SetColorFilter(Graphics.Color color, Graphics.PorterDuff.Mode mode)
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    /// <summary>Knows the app itself, from its manifest.</summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Both arguments are ignored in this stub and this app's own version name is always
        /// returned; Android looks up the named package and throws NameNotFoundException when it is
        /// not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo { VersionName = Device.Resources.Table.Manifest("versionName") };
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale => new Java.Util.Locale(Device.Resources.GetString("languageCode"));
    }

    /// <summary>The app's resources on the stand-in device (Resources/ beside the app assembly).</summary>
    public class Resources : Java.Lang.Object
    {
        readonly ResourceTable _table;

        internal Resources(ResourceTable table)
        {
            _table = table;
            // The width is fixed at 1080 pixels here and no other metrics are filled in; Android
            // reports the real display.
            DisplayMetrics = new Util.DisplayMetrics { WidthPixels = Device.ScreenWidth };
        }

        public Util.DisplayMetrics DisplayMetrics { get; }

        public Configuration Configuration { get; } = new Configuration();

        internal ResourceTable Table => _table;

        public string GetString(int id)
        {
            return _table.GetString(id);
        }

        internal string GetString(string name)
        {
            return _table.GetString(name);
        }

        internal int GetColor(int id)
        {
            return _table.GetColor(id);
        }

        internal Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return _table.GetDrawable(id);
        }

        public string[] GetStringArray(int id)
        {
            return _table.GetStringArray(id);
        }

        /// <summary>Stand-in: of the framework ("android") it knows the ids of the stand-in widgets'
        /// inner views (the minute wheel of a TimePicker); 0 (none) for any other name.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return defPackage == "android" && defType == "id" && name == "minute" ? Resource.Id.Minute : 0;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
