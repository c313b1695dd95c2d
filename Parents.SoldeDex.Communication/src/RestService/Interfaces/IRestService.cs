/*
 * Declares the HTTP operations: get, post, put, delete, image upload and file download, each in an
 * awaitable Task form and a blocking form with the same inputs. Post and put take a URL and a
 * string body and, like get, return a TModel, which must be a reference type.
 */
using System.IO;
using System.Threading.Tasks;

namespace Parents.SoldeDex.Communication.RestService.Interfaces
{
    public interface IRestService
    {
        // Get

        Task<TModel> GetAsync<TModel>(string content) where TModel : class;

        /// <summary>
        /// Get takes a single string, with no separate URL, unlike Post and Put.
        /// </summary>
        TModel Get<TModel>(string content) where TModel : class;

        // Post

        Task<TModel> PostAsync<TModel>(string url, string content) where TModel : class;

        TModel Post<TModel>(string url, string content) where TModel : class;

        // Put

        Task<TModel> PutAsync<TModel>(string url, string content) where TModel : class;

        TModel Put<TModel>(string url, string content) where TModel : class;

        // Delete

        Task DeleteAsync(string url);

        void Delete(string url);

        // Upload file

        Task<bool> UploadImageAsync(string url, string path, Stream stream);

        bool UploadImage(string url, string path, Stream stream);

        /// <summary>
        /// The upload overloads differ only in whether the image arrives as a Stream or a byte
        /// array; both also take a path and report success as a bool.
        /// </summary>
        Task<bool> UploadImageAsync(string url, string path, byte[] bytes);

        bool UploadImage(string url, string path, byte[] bytes);

        // Download file

        Task<Stream> DownloadFileAsync(string url);

        Stream DownloadFile(string url);
    }
}
