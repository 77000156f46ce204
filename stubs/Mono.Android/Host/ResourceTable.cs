// Stand-in for the Android resource system on the stand-in device: ids and names come from the app's
// generated Resource class (its nested Layout, Id, String, Color, ... classes); texts, colours,
// layouts and menus are read at run time from the app's Resources/ folder copied beside its assembly.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Host
{
    internal sealed class ResourceTable
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";

        // XML reference type → nested class of the generated Resource class
        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            { "id", "Id" }, { "string", "String" }, { "color", "Color" }, { "drawable", "Drawable" },
            { "mipmap", "Mipmap" }, { "layout", "Layout" }, { "menu", "Menu" }, { "style", "Style" },
            { "array", "Array" }, { "dimen", "Dimension" }
        };

        readonly Assembly _app;
        readonly string _dir;
        readonly Dictionary<int, KeyValuePair<string, string>> _byId = new Dictionary<int, KeyValuePair<string, string>>();
        readonly Dictionary<string, int> _byName = new Dictionary<string, int>();
        readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        readonly Dictionary<string, string> _colors = new Dictionary<string, string>();
        readonly Dictionary<string, string[]> _arrays = new Dictionary<string, string[]>();
        readonly ConcurrentDictionary<string, XDocument> _files = new ConcurrentDictionary<string, XDocument>();
        readonly ConcurrentDictionary<string, Type> _viewTypes = new ConcurrentDictionary<string, Type>();

        public ResourceTable(Assembly app)
        {
            _app = app;
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            if (resource == null)
                throw new InvalidOperationException(app.GetName().Name + " has no generated Resource class");
            foreach (var kind in resource.GetNestedTypes())
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    _byId[id] = new KeyValuePair<string, string>(kind.Name, field.Name);
                    _byName[kind.Name + "/" + field.Name] = id;
                    _byName.TryAdd(kind.Name + "/" + field.Name.ToLowerInvariant(), id);
                }
            _dir = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            var values = Path.Combine(_dir, "values");
            // Only the unqualified values folder is read, and only its string, color and
            // string-array elements are kept. Android also picks qualified folders such as
            // values-de or values-night by locale and configuration, and keeps plurals, dimens,
            // integers and bools.
            if (Directory.Exists(values))
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)e.Attribute("name");
                        if (e.Name.LocalName == "string")
                            _strings[name] = StringValue(e);
                        else if (e.Name.LocalName == "color")
                            _colors[name] = e.Value.Trim();
                        else if (e.Name.LocalName == "string-array")
                            _arrays[name] = e.Elements("item").Select(StringValue).ToArray();
                    }
        }

        /// <summary>An attribute of the manifest element of AndroidManifest.xml beside the app (package,
        /// or android:versionName and the like).</summary>
        public string Manifest(string name)
        {
            var root = XDocument.Load(Path.Combine(Path.GetDirectoryName(_dir), "AndroidManifest.xml")).Root;
            return (string)(root.Attribute(name) ?? root.Attribute(XName.Get(name, AndroidNs)));
        }

        /// <summary>The id's name as the app's code spells it (or its number when unknown).</summary>
        public string Name(int id)
        {
            KeyValuePair<string, string> entry;
            return _byId.TryGetValue(id, out entry) ? entry.Value : id == Resource.Id.Home ? "home" : "0x" + id.ToString("x8");
        }

        public int Find(string kind, string name)
        {
            int id;
            if (_byName.TryGetValue(kind + "/" + name, out id) || _byName.TryGetValue(kind + "/" + name.ToLowerInvariant(), out id))
                return id;
            throw new Content.Res.Resources.NotFoundException("Resource " + kind + "/" + name + " not found");
        }

        string NameOf(int id, string kind)
        {
            KeyValuePair<string, string> entry;
            if (_byId.TryGetValue(id, out entry) && entry.Key == kind)
                return entry.Value;
            throw new Content.Res.Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x8"));
        }

        public string GetString(int id)
        {
            return GetString(NameOf(id, "String"));
        }

        public string GetString(string name)
        {
            string text;
            if (_strings.TryGetValue(name, out text))
                return text;
            throw new Content.Res.Resources.NotFoundException("String resource " + name);
        }

        /// <summary>The items of a string-array; @string/ references give the strings' texts.</summary>
        public string[] GetStringArray(int id)
        {
            return _arrays[NameOf(id, "Array")].Select(Resolve).ToArray();
        }

        public int GetColor(int id)
        {
            return ParseColor(_colors[NameOf(id, "Color")]);
        }

        public Drawable GetDrawable(int id)
        {
            KeyValuePair<string, string> entry;
            if (!_byId.TryGetValue(id, out entry) || (entry.Key != "Drawable" && entry.Key != "Mipmap"))
                throw new Content.Res.Resources.NotFoundException("Drawable resource ID #0x" + id.ToString("x8"));
            // The drawable only carries the resource's name and no image is loaded, whereas
            // Android decodes the bitmap or XML drawable the id names.
            return new Drawable(entry.Value);
        }

        int ParseColor(string value)
        {
            if (value.StartsWith("@color/"))
                return ParseColor(_colors[value.Substring(7)]);
            var hex = value.TrimStart('#');
            if (hex.Length <= 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "ff" + hex;
            return unchecked((int)uint.Parse(hex, NumberStyles.HexNumber));
        }

        /// <summary>A reference (@string/…) gives the resource's text; anything else is literal.</summary>
        public string Resolve(string value)
        {
            if (value == null || !value.StartsWith("@string/"))
                return value;
            return GetString(value.Substring(8));
        }

        /// <summary>"@+id/name", "@id/name" or "@android:id/home" → the id.</summary>
        public int IdOf(string reference)
        {
            if (reference == "@android:id/home")
                return Resource.Id.Home;
            return Find("Id", reference.Substring(reference.IndexOf('/') + 1));
        }

        public Drawable DrawableOf(string reference)
        {
            var slash = reference.IndexOf('/');
            if (reference.StartsWith("@drawable/") || reference.StartsWith("@mipmap/"))
                return GetDrawable(Find(Kinds[reference.Substring(1, slash - 1)], reference.Substring(slash + 1)));
            // Any other reference, such as a colour literal or an @color/ reference, is wrapped as
            // a drawable named by that text. Android would resolve it to a colour drawable.
            return new Drawable(reference);
        }

        public View Inflate(int layoutId, Context context)
        {
            // Every element, including include, merge and fragment tags, is looked up as a view
            // class by its tag name. Android's LayoutInflater handles those tags specially.
            return Build(File("layout", NameOf(layoutId, "Layout")).Root, context);
        }

        public IEnumerable<MenuItem> InflateMenu(int menuId)
        {
            // Only the menu's direct item children are read, and only their id, title and visible
            // attributes. Android also inflates items inside group elements and sub-menus, and
            // reads attributes such as icon, enabled and showAsAction.
            return File("menu", NameOf(menuId, "Menu")).Root.Elements("item").Select(e =>
            {
                var attrs = new LayoutAttributes(e, this);
                return new MenuItem(attrs.Id("id"), attrs.Text("title")) { IsVisible = attrs.Bool("visible") ?? true };
            }).ToList();
        }

        XDocument File(string folder, string name)
        {
            return _files.GetOrAdd(folder + "/" + name, key =>
            {
                var path = Path.Combine(_dir, folder, name.ToLowerInvariant() + ".xml");
                if (!System.IO.File.Exists(path))
                    throw new Content.Res.Resources.NotFoundException("File res/" + folder + "/" + name.ToLowerInvariant() + ".xml not found");
                return XDocument.Load(path);
            });
        }

        View Build(XElement e, Context context)
        {
            var type = ViewType(e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName);
            View view;
            try
            {
                view = (View)Activator.CreateInstance(type, context, new LayoutAttributes(e, this));
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            var group = view as ViewGroup;
            if (group != null)
                foreach (var child in e.Elements())
                    group.AddView(Build(child, context));
            return view;
        }

        /// <summary>Plain names are Android widgets or views; dotted names are full class names
        /// (Java packages map to the C# namespaces case-insensitively), e.g. custom views of the app.</summary>
        Type ViewType(string name)
        {
            return _viewTypes.GetOrAdd(name, n =>
            {
                var names = n.Contains('.') ? new[] { n } : new[] { "Android.Widget." + n, "Android.Views." + n };
                var assemblies = new[] { typeof(View).Assembly, _app }
                    .Concat(_app.GetReferencedAssemblies().Select(Assembly.Load)).Distinct();
                foreach (var assembly in assemblies)
                {
                    foreach (var candidate in names)
                    {
                        var type = assembly.GetType(candidate, false, true);
                        if (type != null && typeof(View).IsAssignableFrom(type))
                            return type;
                    }
                    var bound = assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t)
                        && t.GetCustomAttribute<Runtime.RegisterAttribute>()?.Name.Replace('/', '.') == n);
                    if (bound != null)
                        return bound;
                }
                throw new InflateException("Error inflating class " + n);
            });
        }

        /// <summary>aapt's rules: whitespace collapses outside double quotes, quotes are dropped,
        /// backslash escapes (\n, \t, \', \", \\, \uXXXX) are decoded, tags are dropped.</summary>
        static string StringValue(XElement e)
        {
            var raw = e.Value;
            var text = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                var c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    var n = raw[++i];
                    if (n == 'u' && i + 4 < raw.Length)
                    {
                        c = (char)int.Parse(raw.Substring(i + 1, 4), NumberStyles.HexNumber);
                        i += 4;
                    }
                    else
                        c = n == 'n' ? '\n' : n == 't' ? '\t' : n;
                    if (space) text.Append(' ');
                    space = false;
                    text.Append(c);
                }
                else if (c == '"')
                    quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted)
                    space = text.Length > 0;
                else
                {
                    if (space) text.Append(' ');
                    space = false;
                    text.Append(c);
                }
            }
            return text.ToString();
        }
    }

    /// <summary>The attributes of one layout element, with the android: ones resolved against the
    /// app's resources.</summary>
    internal sealed class LayoutAttributes : IAttributeSet
    {
        readonly XElement _element;
        readonly ResourceTable _table;

        public LayoutAttributes(XElement element, ResourceTable table)
        {
            _element = element;
            _table = table;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            return _element.Attribute(XName.Get(name, namespaceUri ?? ""))?.Value;
        }

        public string Get(string name)
        {
            return GetAttributeValue(ResourceTable.AndroidNs, name);
        }

        public int Id(string name)
        {
            var value = Get(name);
            return value == null ? -1 : _table.IdOf(value);
        }

        public string Text(string name)
        {
            return _table.Resolve(Get(name));
        }

        public bool? Bool(string name)
        {
            var value = Get(name);
            return value == null ? (bool?)null : value == "true";
        }

        public Drawable Drawable(string name)
        {
            var value = Get(name);
            return value == null ? null : _table.DrawableOf(value);
        }

        public ViewStates Visibility()
        {
            switch (Get("visibility"))
            {
                case "gone":
                    return ViewStates.Gone;
                case "invisible":
                    return ViewStates.Invisible;
                default:
                    return ViewStates.Visible;
            }
        }
    }
}

namespace Android.Views
{
    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }
}
