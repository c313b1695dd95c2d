/*
 * Shared shape of files and directories: a display name and a full path.
 */
namespace SelviLia.Framework.Mobile.Storage.Interfaces
{
    public interface IFileSystemEntry
    {
        string Name { get; }
        string FullPath { get; }
    }
}
