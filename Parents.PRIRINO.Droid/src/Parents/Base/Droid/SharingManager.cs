using System.IO;
using System.Net.Http;
using Parents.Base.Droid;
using Parents.SoldeDex.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(SharingManager))]
namespace Parents.Base.Droid
{
    /// <summary>
    /// Keeps downloaded documents in a documents folder of the app's own storage and hands them
    /// to other apps through the share sheet.
    /// </summary>
    public class SharingManager : ISharingManager
    {
        private static readonly HttpClient Client = new HttpClient();

        public string GetDocumentsFolderPath()
        {
            return Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Documents")).FullName;
        }

        /// <summary>
        /// Downloads the remote file into the documents folder under the given name and returns
        /// the local path; an existing file of that name is replaced.
        /// </summary>
        public string SaveLocal(string path, string name)
        {
            var localPath = Path.Combine(GetDocumentsFolderPath(), Path.GetFileName(name));
            File.WriteAllBytes(localPath, Client.GetByteArrayAsync(path).Result);
            return localPath;
        }

        public void ShareRemote(string path, string name)
        {
            var localPath = SaveLocal(path, name);
            Share.RequestAsync(new ShareFileRequest(name, new ShareFile(localPath)));
        }
    }
}
