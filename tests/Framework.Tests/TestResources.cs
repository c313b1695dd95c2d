using System.Globalization;
using System.Resources;

namespace Framework.Tests
{
    /// <summary>
    /// Designer-style class over TestResources.resx, like the app's brand resource classes.
    /// </summary>
    internal class TestResources
    {
        internal static ResourceManager ResourceManager { get; } =
            new ResourceManager("Framework.Tests.TestResources", typeof(TestResources).Assembly);

        internal static CultureInfo Culture { get; set; }
    }
}
