// Stand-in for Mono.Android's Android.OS: Bundle is a real key/value store, AsyncTask runs its work on the
// thread pool and hands the result back boxed as a Java object.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Android.OS
{
    /// <summary>What the stand-in device reports about itself: Android 13 (API 33) on this machine.</summary>
    public static class Build
    {
        public static string Model => System.Environment.MachineName;

        public static class VERSION
        {
            /// <summary>
            /// Fixed in this stub, whereas a real device reports its own Android release.
            /// </summary>
            public static string Release => "13";
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                foreach (var pair in other._values)
                {
                    _values[pair.Key] = pair.Value;
                }
            }
        }

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public ICollection<string> KeySet() => new List<string>(_values.Keys);

        public Java.Lang.Object Get(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Java.Lang.Object.FromValue(value) : null;
        }

        public string GetString(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value as string : null;
        }

        public Bundle GetBundle(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value as Bundle : null;
        }

        public void PutString(string key, string value) => _values[key] = value;

        public void PutBundle(string key, Bundle value) => _values[key] = value;

        public void Remove(string key) => _values.Remove(key);
    }

    public abstract class AsyncTask : Java.Lang.Object
    {
        protected Task<Java.Lang.Object> Work;

        public Task<Java.Lang.Object> GetAsync() => Work;
    }

    public abstract class AsyncTask<TParams, TProgress, TResult> : AsyncTask
    {
        protected abstract TResult RunInBackground(params TParams[] @params);

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            // Android's Execute calls OnPreExecute and OnPostExecute on the main thread and throws
            // on a second call. This stub only runs RunInBackground on the thread pool, and a
            // second call replaces Work.
            Work = Task.Run(() => Java.Lang.Object.FromValue(RunInBackground(@params)));
            return this;
        }
    }
}
