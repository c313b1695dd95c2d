// Stand-in for PCLStorage (IFolder, IFile, FileAccess): folders and files on System.IO.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    public interface IFolder
    {
        string Name { get; }

        string Path { get; }

        Task<IFile> GetFileAsync(string name);

        Task<IList<IFile>> GetFilesAsync();
    }

    public interface IFile
    {
        string Name { get; }

        string Path { get; }

        Task<Stream> OpenAsync(FileAccess fileAccess);

        Task DeleteAsync();
    }

    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }

        public string Path { get; }

        // A name relative to this folder, or a full path; a missing file throws FileNotFoundException.
        public Task<IFile> GetFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found: " + path, path);
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        // The files directly in this folder; subfolders are not included.
        public Task<IList<IFile>> GetFilesAsync()
        {
            IList<IFile> files = Directory.GetFiles(Path).Select(f => (IFile)new FileSystemFile(f)).ToList();
            return Task.FromResult(files);
        }
    }

    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            Stream stream = fileAccess == FileAccess.Read
                ? File.OpenRead(Path)
                : File.Open(Path, FileMode.Open, System.IO.FileAccess.ReadWrite);
            return Task.FromResult(stream);
        }

        public Task DeleteAsync()
        {
            if (!File.Exists(Path))
            {
                throw new FileNotFoundException("File not found: " + Path, Path);
            }
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }
}
