/*
 * Contract for a platform file system. Each operation comes in a full-path form and in a form that
 * takes a root plus a path relative to it, and GetFullPath converts the second form into the
 * first. GetAvailableRoots reports which roots exist and their directories. EntryExists returns
 * whether a path exists and gives back the found entry through its out parameter.
 */
using System.Collections.Generic;
using System.IO;

namespace SelviLia.Framework.Mobile.Storage.Interfaces
{
    public interface IFileSystem
    {
        IDictionary<FileSystemRoot, IDirectory> GetAvailableRoots();
        Stream OpenFile(string fullPath);
        Stream OpenFile(FileSystemRoot root, string relativePath);
        void WriteFile(string fullPath, Stream SDcontent);
        void WriteFile(FileSystemRoot root, string relativePath, Stream content);
        void CreateDirectory(string fullPath);
        void CreateDirectory(FileSystemRoot root, string relativePath);
        void DeleteFile(string fullPath);
        void DeleteFile(FileSystemRoot root, string relativePath);
        void DeleteDirectory(string fullPath);
        void DeleteDirectory(FileSystemRoot root, string relativePath);
        bool EntryExists(string fullPath, out IFileSystemEntry entry);
        bool EntryExists(FileSystemRoot root, string relativePath, out IFileSystemEntry entry);
        IDirectory GetDirectory(string fullPath);
        IDirectory GetDirectory(FileSystemRoot root, string relativePath);
        List<IFileSystemEntry> GetEntries(string path);
        List<IFileSystemEntry> GetEntries(IDirectory directory);
        string GetFullPath(FileSystemRoot root, string relativePath);

    }
}
