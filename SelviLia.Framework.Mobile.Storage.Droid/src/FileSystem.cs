/*
 * Maps file and directory operations onto System.IO for Android and exposes them through the
 * FileSystemBase overrides. The constructor fills RootPaths with a single Local root. Directory
 * objects carry a reference back to this instance, so they can route their work through these
 * methods. Opening and writing create any missing parent directory first, while create and delete
 * calls do nothing when their target, or the parent of a file, is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelviLia.Framework.Mobile.Storage.Implementations;
using SelviLia.Framework.Mobile.Storage.Interfaces;

namespace SelviLia.Framework.Mobile.Storage.Droid
{
    /// <inheritdoc />
    public class FileSystem : FileSystemBase
    {
        /// <inheritdoc />
        public FileSystem()
        {
            // GetAvailableRoots is sealed, so a subclass cannot change what runs here while the
            // object is still being constructed.
            RootPaths = GetAvailableRoots();
        }

        /// <inheritdoc />
        public sealed override IDictionary<FileSystemRoot, IDirectory> GetAvailableRoots()
        {
            var roots = new Dictionary<FileSystemRoot, IDirectory>();
            // The root is a subfolder named after the app's package name inside the personal
            // folder, not the personal folder itself.
            var localWithPackageName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Android.App.Application.Context.PackageName);
            // this is your local "Application Sandbox"
            roots.Add(FileSystemRoot.Local, new DirectoryEntry(this, localWithPackageName));

            return roots;
        }

        /// <inheritdoc />
        public override Stream OpenFile(string fullPath)
        {
            //Ensure that the file is present and path is resolved to given path
            var dir = Path.GetDirectoryName(fullPath);
            if (dir != null && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // OpenOrCreate creates a missing file as empty instead of throwing, and the caller
            // owns the returned stream and must dispose it.
            return File.Open(fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        /// <inheritdoc />
        public override void WriteFile(string fullPath, Stream content)
        {
            // Rewinding copies the whole content wherever the caller left the position, so content
            // must be seekable.
            content.Position = 0;
            //Ensure that the file is present and path is resolved to given path
            var dir = Path.GetDirectoryName(fullPath);

            if (dir != null && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Truncate empties an existing file, so shorter new content leaves no old bytes behind
            // it.
            using (var stream = File.Open(fullPath,File.Exists(fullPath) ? FileMode.Truncate : FileMode.OpenOrCreate,FileAccess.Write))
            {
                // Read may return fewer bytes than requested, so the loop keeps reading until the
                // buffer fills or Read returns 0; with 10 bytes read as 4 then 6, total ends at
                // 10.
                var buffer = new byte[content.Length];
                var total = 0;
                int read;
                while (total < buffer.Length && (read = content.Read(buffer, total, buffer.Length - total)) > 0)
                {
                    total += read;
                }
                // Only the bytes actually read are written, so a stream that ends early is not
                // padded with zeros.
                stream.Write(buffer, 0, total);
            }
        }

        /// <inheritdoc />
        public override void CreateDirectory(string fullPath)
        {
            if (!Directory.Exists(fullPath))
            {
               Directory.CreateDirectory(fullPath);
            }
        }

        /// <inheritdoc />
        public override void DeleteFile(string fullPath)
        {
            var dir = Path.GetDirectoryName(fullPath);

            // When the parent directory exists, File.Delete does nothing for a missing file.
            if (dir != null && Directory.Exists(dir))
            {
                File.Delete(fullPath);
            }
        }

        /// <inheritdoc />
        public override void DeleteDirectory(string fullPath)
        {
            if (Directory.Exists(fullPath))
            {
                // The recursive flag removes all contents along with the directory.
                Directory.Delete(fullPath, true);
            }
        }

        /// <inheritdoc />
        public override bool EntryExists(string fullPath, out IFileSystemEntry entry)
        {
            // Only files count, so a directory path yields false and a null entry.
            var exists = File.Exists(fullPath);
            if (exists)
            {
                entry = new FileSystemEntry(fullPath);
                return exists;
            }

            entry = null;
            return exists;
        }

        /// <inheritdoc />
        public override IDirectory GetDirectory(string fullPath)
        {
            return new DirectoryEntry(this, fullPath);
        }

        /// <inheritdoc />
        public override List<IFileSystemEntry> GetEntries(string path)
        {
            var retVal = new List<IFileSystemEntry>();
            if (!Directory.Exists(path))
            {
                return new List<IFileSystemEntry>();
            }

            var files = new DirectoryInfo(path).GetFileSystemInfos();
            foreach (var file in files)
            {
                // Subdirectories become DirectoryEntry objects bound to this file system, while
                // files become plain FileSystemEntry objects.
                if (file is DirectoryInfo)
                {
                    retVal.Add(new DirectoryEntry(this, file.FullName));
                }
                else
                {
                    retVal.Add(new FileSystemEntry(file.FullName));
                }
            }
            return retVal;
        }

       
    }
}
