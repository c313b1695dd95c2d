using System.IO;

namespace Common.SoldeDex.Services
{
    public static class FileService
    {
        /// <summary>
        /// Returns the path unchanged when no file stands there yet; otherwise the first free
        /// "name (n).ext" beside it.
        /// </summary>
        public static string UpdateFileNameIfExist(string fullPath)
        {
            if (!File.Exists(fullPath))
                return fullPath;

            var directory = Path.GetDirectoryName(fullPath) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(fullPath);
            var extension = Path.GetExtension(fullPath);
            var number = 1;
            string candidate;
            do
            {
                candidate = Path.Combine(directory, $"{name} ({number++}){extension}");
            }
            while (File.Exists(candidate));

            return candidate;
        }
    }
}
