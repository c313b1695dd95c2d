// Stand-in for the installed Android package: what the real device reads from the app's AndroidManifest.xml and
// compiled resources. Here they are read from the head's own AndroidManifest.xml and Resources/values/*.xml files,
// found next to the running program (the head copies them to its output), and the ids come from the head's
// Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    internal static class Package
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object Locker = new object();
        private static XDocument _manifest;
        private static bool _manifestRead;
        private static Dictionary<string, string> _strings;

        private static IEnumerable<string> Find(string pattern)
        {
            var root = AppContext.BaseDirectory;
            return Directory.Exists(root)
                ? Directory.EnumerateFiles(root, pattern, SearchOption.AllDirectories).OrderBy(p => p.Length)
                : Enumerable.Empty<string>();
        }

        internal static XDocument Manifest
        {
            get
            {
                lock (Locker)
                {
                    if (!_manifestRead)
                    {
                        _manifestRead = true;
                        var path = Find("AndroidManifest.xml").FirstOrDefault();
                        _manifest = path == null ? null : XDocument.Load(path);
                    }
                    return _manifest;
                }
            }
        }

        internal static string Name =>
            (string)Manifest?.Root?.Attribute("package") ?? Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant();

        internal static string ManifestAttribute(string name) =>
            (string)Manifest?.Root?.Attribute(AndroidNs + name);

        internal static string ApplicationAttribute(string name) =>
            (string)Manifest?.Root?.Element("application")?.Attribute(AndroidNs + name);

        internal static Dictionary<string, string> Strings
        {
            get
            {
                lock (Locker)
                {
                    if (_strings == null)
                    {
                        _strings = new Dictionary<string, string>();
                        // Only folders named exactly "values" are read. Qualified folders such as
                        // values-fr are skipped, so unlike Android no string is chosen by the
                        // device's locale.
                        foreach (var file in Find("*.xml").Where(p => Path.GetFileName(Path.GetDirectoryName(p)) == "values"))
                        {
                            foreach (var element in XDocument.Load(file).Root?.Elements("string") ?? Enumerable.Empty<XElement>())
                            {
                                _strings[(string)element.Attribute("name")] = UnEscape(element.Value);
                            }
                        }
                    }
                    return _strings;
                }
            }
        }

        private static string UnEscape(string text) =>
            text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        /// <summary>Resolves "@string/name" references the way the resource compiler does.</summary>
        internal static string Text(string value)
        {
            string text;
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
            {
                // A reference to a string that no values file defines gives null here, where the
                // resource compiler would fail the build. A reference with a package, such as
                // @android:string/..., does not match the prefix and comes back unchanged.
                return Strings.TryGetValue(value.Substring(8), out text) ? text : null;
            }
            return value;
        }

        private static bool IsFramework(string name) =>
            name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal) ||
            name.StartsWith("xunit", StringComparison.Ordinal) || name.StartsWith("testhost", StringComparison.Ordinal) ||
            name == "netstandard" || name == "mscorlib";

        // The installed app (the assemblies packaged in the apk): those loaded, those they reference and those in
        // the program's folder.
        private static IEnumerable<Assembly> AppAssemblies()
        {
            var seen = new HashSet<string>();
            var names = new Queue<AssemblyName>(Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll").Select(path =>
            {
                try
                {
                    return AssemblyName.GetAssemblyName(path);
                }
                catch (BadImageFormatException)
                {
                    return null;
                }
            }).Where(n => n != null));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            while (queue.Count > 0 || names.Count > 0)
            {
                if (queue.Count == 0)
                {
                    var name = names.Dequeue();
                    if (seen.Contains(name.FullName) || IsFramework(name.Name))
                    {
                        continue;
                    }
                    try
                    {
                        queue.Enqueue(Assembly.Load(name));
                    }
                    catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
                    {
                    }
                    continue;
                }
                var assembly = queue.Dequeue();
                if (!seen.Add(assembly.FullName))
                {
                    continue;
                }
                yield return assembly;
                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    if (!seen.Contains(reference.FullName) && !IsFramework(reference.Name))
                    {
                        names.Enqueue(reference);
                    }
                }
            }
        }

        internal static IEnumerable<Type> Types()
        {
            foreach (var assembly in AppAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    yield return type;
                }
            }
        }

        /// <summary>Finds the name of a resource id in the app's generated Resource class.</summary>
        internal static string ResourceName(int id, string kind, Assembly preferred)
        {
            var candidates = Types().Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource")
                .OrderBy(t => t.Assembly == preferred ? 0 : 1);
            foreach (var type in candidates)
            {
                var field = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
                if (field != null)
                {
                    return field.Name;
                }
            }
            return null;
        }

        /// <summary>The activity the manifest (or an [Activity(MainLauncher = true)]) makes the launcher.</summary>
        internal static Type LauncherActivity()
        {
            var activity = Manifest?.Root?.Element("application")?.Elements("activity").FirstOrDefault(a =>
                a.Elements("intent-filter").Any(f =>
                    f.Elements("action").Any(x => (string)x.Attribute(AndroidNs + "name") == Content.Intent.ActionMain) &&
                    f.Elements("category").Any(x => (string)x.Attribute(AndroidNs + "name") == Content.Intent.CategoryLauncher)));
            var name = (string)activity?.Attribute(AndroidNs + "name");
            if (name != null)
            {
                var type = ComponentType(name);
                if (type != null)
                {
                    return type;
                }
            }
            return Types().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        internal static Type ComponentType(string name)
        {
            if (name.StartsWith(".", StringComparison.Ordinal))
            {
                name = Name + name;
            }
            var shortName = name.Substring(name.LastIndexOf('.') + 1);
            var types = Types().Where(t => typeof(Content.Context).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return types.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                   ?? types.FirstOrDefault(t => t.Name == shortName);
        }

        /// <summary>Data folder of the installed app (/data/data/package on a phone).</summary>
        internal static string DataDirectory =>
            Path.Combine(Application.DeviceDataDirectory, Name ?? "app");
    }
}
