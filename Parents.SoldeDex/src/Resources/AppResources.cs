using System.Resources;

namespace Parents.SoldeDex.Resources
{
    /// <summary>
    /// The neutral (English) texts in AppResources.resx, shared by the brand resource classes.
    /// </summary>
    internal static class AppResources
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("Parents.SoldeDex.Resources.AppResources", typeof(AppResources).Assembly);
    }
}
