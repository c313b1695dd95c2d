// Stand-in for Mono.Android's Java.Lang / Java.IO bindings: the Java object wrapper that boxes values handed
// across (Bundle.Get, AsyncTask results) and the exception the device raises for failed I/O.
using System;

namespace Java.Lang
{
    public class Object
    {
        private readonly object _value;

        public Object()
        {
        }

        internal Object(object value)
        {
            _value = value;
        }

        // Wraps a plain .NET value the way the Java bridge boxes it.
        internal static Object FromValue(object value)
        {
            return value == null ? null : value as Object ?? new Object(value);
        }

        public static explicit operator bool(Object value)
        {
            return (bool)value._value;
        }

        public override string ToString()
        {
            return _value != null ? Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture) : base.ToString();
        }
    }

    public sealed class Void : Object
    {
        private Void()
        {
        }
    }
}

namespace Java.Util
{
    /// <summary>The device's language setting: this machine's culture (English, US when it has none).</summary>
    public sealed class Locale : Java.Lang.Object
    {
        private readonly string _tag;

        private Locale(string tag)
        {
            _tag = tag;
        }

        public static Locale Default => new Locale(string.IsNullOrEmpty(System.Globalization.CultureInfo.CurrentCulture.Name)
            ? "en-US"
            : System.Globalization.CultureInfo.CurrentCulture.Name);

        public string ToLanguageTag() => _tag;

        public override string ToString() => _tag.Replace('-', '_');
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
