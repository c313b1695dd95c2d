// Stand-in for PCLStorage (FileSystem, IFileSystem): the device's file system on System.IO.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public interface IFileSystem
    {
        IFolder LocalStorage { get; }

        Task<IFolder> GetFolderFromPathAsync(string path);
    }

    public static class FileSystem
    {
        private static readonly Lazy<IFileSystem> _current = new Lazy<IFileSystem>(() => new DesktopFileSystem());

        public static IFileSystem Current => _current.Value;
    }

    internal class DesktopFileSystem : IFileSystem
    {
        // The app's own files folder, as on the device (the same folder Environment.SpecialFolder.Personal names).
        public IFolder LocalStorage => new FileSystemFolder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

        // An absent folder gives null.
        public Task<IFolder> GetFolderFromPathAsync(string path)
        {
            IFolder folder = Directory.Exists(path) ? new FileSystemFolder(path) : null;
            return Task.FromResult(folder);
        }
    }
}
