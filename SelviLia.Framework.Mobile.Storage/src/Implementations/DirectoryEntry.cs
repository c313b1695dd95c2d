/*
 * A directory entry that lists its contents by passing its own full path back to the file system
 * it was created with.
 */
using SelviLia.Framework.Mobile.Storage.Interfaces;
using System.Collections.Generic;


namespace SelviLia.Framework.Mobile.Storage.Implementations
{
    public class DirectoryEntry : FileSystemEntry, IDirectory
    {
        private readonly IFileSystem _fileSytem;
        public DirectoryEntry(IFileSystem fileSytem, string fullPath) : base(fullPath)
        {
            _fileSytem = fileSytem;

        }
        /// <summary>
        /// Each call asks the file system again; this class keeps no copy of the result.
        /// </summary>
        public List<IFileSystemEntry> GetFiles()
        {
            return _fileSytem.GetEntries(FullPath);
        }
    }
}
