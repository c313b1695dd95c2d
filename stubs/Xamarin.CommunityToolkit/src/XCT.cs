// Stand-in for Xamarin.CommunityToolkit (XCT, XmlnsDefinition, the namespaces the app imports without using a member).
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>
        /// The toolkit's start-up call. Its controls here are plain Forms views with no native
        /// part, so there is nothing to register.
        /// </summary>
        public static void Init()
        {
        }
    }
}

// The app imports these namespaces but uses none of their members; each holds one internal
// type so that the imports resolve.
namespace Xamarin.CommunityToolkit.StateContainer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    internal static class NamespaceMarker
    {
    }
}
