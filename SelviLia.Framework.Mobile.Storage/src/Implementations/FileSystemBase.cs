/*
 * Base class for platform file systems. Each overload that takes a root and a relative path turns
 * them into a full path through GetFullPath, then forwards to the matching abstract full-path
 * overload that a subclass implements. Root directories are read from RootPaths, so a subclass
 * must fill that dictionary before any root-based call. GetAvailableRoots is left entirely to the
 * subclass.
 */
using SelviLia.Framework.Mobile.Storage.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace SelviLia.Framework.Mobile.Storage.Implementations
{
    public abstract class FileSystemBase : IFileSystem
    {
        public abstract IDictionary<FileSystemRoot, IDirectory> GetAvailableRoots();
        public Stream OpenFile(FileSystemRoot root, string relativePath)
        {
            return OpenFile(GetFullPath(root, relativePath));
        }
        public abstract Stream OpenFile(string fullPath);

        public void WriteFile(FileSystemRoot root, string relativePath, Stream content)
        {
            WriteFile(GetFullPath(root, relativePath), content);
        }

        public abstract void WriteFile(string fullPath, Stream content);

        public void CreateDirectory(FileSystemRoot root, string relativePath)
        {
            CreateDirectory(GetFullPath(root, relativePath));
        }

        public abstract void CreateDirectory(string fullPath);

        public void DeleteFile(FileSystemRoot root, string relativePath)
        {
            DeleteFile(GetFullPath(root, relativePath));
        }


        public abstract void DeleteFile(string fullPath);

        public void DeleteDirectory(FileSystemRoot root, string relativePath)
        {
            DeleteDirectory(GetFullPath(root, relativePath));
        }
        public abstract void DeleteDirectory(string fullPath);

        public bool EntryExists(FileSystemRoot root, string relativePath, out IFileSystemEntry entry)
        {
            return EntryExists(GetFullPath(root, relativePath), out entry);
        }
        public abstract bool EntryExists(string fullPath, out IFileSystemEntry entry);
        public IDirectory GetDirectory(FileSystemRoot root, string relativePath)
        {
            return GetDirectory(GetFullPath(root, relativePath));
        }
        public abstract IDirectory GetDirectory(string fullPath);

        /// <summary>
        /// Looks up the root's directory in RootPaths and joins its full path with relativePath, so
        /// a root at /data/files with docs/a.txt gives /data/files/docs/a.txt. A root missing from
        /// the dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public string GetFullPath(FileSystemRoot root, string relativePath)
        {
            return Path.Combine(RootPaths[root].FullPath, relativePath);
        }
        /// <summary>
        /// Only the directory's FullPath is used, so any IDirectory implementation is accepted.
        /// </summary>
        public List<IFileSystemEntry> GetEntries(IDirectory directory)
        {
            return GetEntries(directory.FullPath);
        }

        public abstract List<IFileSystemEntry> GetEntries(string path);
        /// <summary>
        /// Maps each root to its directory and is read by GetFullPath. The constructor leaves it
        /// null, so a subclass has to assign it.
        /// </summary>
        protected IDictionary<FileSystemRoot, IDirectory> RootPaths { get; set; }
        protected FileSystemBase() {}
    }
}
