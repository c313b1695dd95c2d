/*
 * A lazily created single instance; ShareFileAsync wraps the file at fullPath in a share request
 * and returns the Xamarin.Essentials task.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Common.SoldeDex.Services
{
    /// <summary>
    /// Hands a saved file to the system share sheet.
    /// </summary>
    public sealed class SharingService
    {
        private static SharingService _instance;
        public static SharingService Instance => _instance ?? (_instance = new SharingService());

        private SharingService()
        {
        }

        /// <summary>
        /// fileName is only the title of the share sheet; the shared content comes from fullPath.
        /// </summary>
        public Task ShareFileAsync(string fileName, string fullPath)
        {
            return Share.RequestAsync(new ShareFileRequest
            {
                Title = fileName,
                File = new ShareFile(fullPath)
            });
        }
    }
}
