/*
 * Holds an entry's full path and derives its name as the last path segment, so /a/b.txt gives
 * b.txt.
 */
using System.IO;
using SelviLia.Framework.Mobile.Storage.Interfaces;

namespace SelviLia.Framework.Mobile.Storage.Implementations
{
    public class FileSystemEntry : IFileSystemEntry
    {
        public string Name => Path.GetFileName(FullPath);

        public string FullPath { get; internal set; }

        public FileSystemEntry(string fullPath)
        {
            FullPath = fullPath;
        }
    }
}
