// Stand-in for FFImageLoading (ITransformation, and the FFImageLoading / FFImageLoading.Extensions namespaces the app imports).
namespace FFImageLoading.Work
{
    /// <summary>A reshaping of a decoded picture (a circle crop, rounded corners ...).</summary>
    public interface ITransformation
    {
    }
}

// The app imports these namespaces but uses none of their members; each holds one internal
// type so that the imports resolve.
namespace FFImageLoading
{
    internal static class NamespaceMarker
    {
    }
}

namespace FFImageLoading.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
