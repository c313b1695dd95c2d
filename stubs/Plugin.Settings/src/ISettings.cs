// Stand-in for Plugin.Settings.Abstractions: the code only imports the namespace (MediaManager.cs:3) and
// calls none of its members, so it holds just the settings interface's name.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
    }
}
