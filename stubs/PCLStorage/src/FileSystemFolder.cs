// Stand-in for PCLStorage (IFolder, IFile, FileAccess): folders and files on System.IO.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum FileAccess
    {
        Read
    }

    public interface IFolder
    {
        Task<IFile> GetFileAsync(string name);

        Task<IList<IFile>> GetFilesAsync();
    }

    public interface IFile
    {
        Task<Stream> OpenAsync(FileAccess fileAccess);

        Task DeleteAsync();
    }

    public class FileSystemFolder : IFolder
    {
        private readonly string _path;

        public FileSystemFolder(string path)
        {
            _path = path;
        }

        // A name relative to this folder, or a full path; a missing file throws FileNotFoundException.
        public Task<IFile> GetFileAsync(string name)
        {
            string path = Path.Combine(_path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found: " + path, path);
            }
            return Task.FromResult<IFile>(new FileSystemFile(path));
        }

        // The files directly in this folder; subfolders are not included.
        public Task<IList<IFile>> GetFilesAsync()
        {
            IList<IFile> files = Directory.GetFiles(_path).Select(f => (IFile)new FileSystemFile(f)).ToList();
            return Task.FromResult(files);
        }
    }

    public class FileSystemFile : IFile
    {
        private readonly string _path;

        public FileSystemFile(string path)
        {
            _path = path;
        }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            // The argument is ignored and the file always opens read-only. PCLStorage's FileAccess
            // also has ReadAndWrite, which the enum in this stub lacks.
            return Task.FromResult<Stream>(File.OpenRead(_path));
        }

        public Task DeleteAsync()
        {
            if (!File.Exists(_path))
            {
                throw new FileNotFoundException("File not found: " + _path, _path);
            }
            File.Delete(_path);
            return Task.CompletedTask;
        }
    }
}
