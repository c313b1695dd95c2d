using Common.SoldeDex.Enums;

namespace Common.SoldeDex.Helpers
{
    /// <summary>
    /// Image loading settings of the running brand and platform, set once at start.
    /// </summary>
    public static class FFImageLoadingHelper
    {
        public static RootApplications RootApplication { get; private set; }

        public static string RuntimePlatform { get; private set; }

        public static void SetConfig(RootApplications rootApplication, string runtimePlatform)
        {
            RootApplication = rootApplication;
            RuntimePlatform = runtimePlatform;
        }
    }
}
