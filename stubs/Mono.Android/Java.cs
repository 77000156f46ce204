// Stand-in for the Java types of Xamarin.Android's Mono.Android binding that the app uses: the Java
// object base, char sequences, the locale and the regex matcher.
using System;

namespace Java.Lang
{
    public class Object
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }
    }

    /// <summary>Text the way Android hands it around; ToString gives the plain text.</summary>
    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;

        public String(string value)
        {
            _value = value ?? "";
        }

        public override string ToString()
        {
            return _value;
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language)
        {
            _language = language;
        }

        readonly string _language;

        public override string ToString()
        {
            return _language;
        }
    }
}

namespace Java.Util.Regex
{
    public class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex _regex;

        Pattern(string pattern)
        {
            _regex = new System.Text.RegularExpressions.Regex(pattern);
        }

        public static Pattern Compile(string regex)
        {
            return new Pattern(regex);
        }

        public Matcher Matcher(string input)
        {
            return new Matcher(_regex, input);
        }
    }

    public class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex _regex;
        readonly string _input;

        internal Matcher(System.Text.RegularExpressions.Regex regex, string input)
        {
            _regex = regex;
            _input = input ?? "";
        }

        /// <summary>True when the whole input matches.</summary>
        public bool Matches()
        {
            var m = _regex.Match(_input);
            return m.Success && m.Index == 0 && m.Length == _input.Length;
        }
    }
}
