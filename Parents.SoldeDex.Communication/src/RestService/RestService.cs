/*
 * Wraps an HttpClient for JSON calls, and every public verb goes through SendAsync, SendRawAsync
 * and Send. A status outside 2xx becomes a ResponseException, and a socket or IO failure becomes a
 * ConnectionErrorException. Headers, the bearer token and the brand are kept in fields so that
 * UpdateClient can build a client for a new base address and apply them again. Each sync method
 * blocks on its async twin with GetAwaiter().GetResult(), which rethrows the original exception
 * rather than an AggregateException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.RestService.Attributes;
using Parents.SoldeDex.Communication.RestService.Enums;
using Parents.SoldeDex.Communication.RestService.Exceptions;
using Parents.SoldeDex.Communication.RestService.Interfaces;

namespace Parents.SoldeDex.Communication.RestService
{
    /// <summary>
    /// JSON client over HttpClient. Paths are relative to the current base address unless they are
    /// absolute. Default and session headers (authorization, added headers) survive UpdateClient,
    /// which builds a new HttpClient because the base address of a used client cannot change.
    /// A status outside 2xx throws ResponseException; an unreachable server throws
    /// ConnectionErrorException.
    /// </summary>
    public class RestService : IRestService
    {
        /// <summary>
        /// Read on every Post, Put and upload, and not null-checked here, so a null configure fails
        /// at the first such call.
        /// </summary>
        private readonly RestServiceConfigure _configure;
        /// <summary>
        /// Session copy of the header values, replayed by UpdateClient; a null value stays in this
        /// map but is skipped when applied.
        /// </summary>
        private readonly Dictionary<string, string> _headers;
        private readonly string _brand;
        /// <summary>
        /// Last bearer token given to AddAuthorization; while it is null, UpdateClient sets no
        /// Authorization header.
        /// </summary>
        private string _token;

        public RestService(string baseAddress, RestServiceConfigure configure, Dictionary<string, string> defaultHeaders, string brand)
        {
            _configure = configure;
            // Copies the defaults so later Add and Remove calls never change the caller's
            // dictionary; null means no default headers.
            _headers = new Dictionary<string, string>(defaultHeaders ?? new Dictionary<string, string>());
            _brand = brand;
            // Runs last because UpdateClient reads _brand, _headers and _token; new Uri throws for
            // a null or relative address string.
            UpdateClient(new Uri(baseAddress));
        }

        public HttpClient Client { get; private set; }

        /// <summary>
        /// Replaces Client rather than changing its BaseAddress, so a reference to the previous
        /// client held elsewhere keeps the old address and headers.
        /// </summary>
        public void UpdateClient(Uri baseAddress)
        {
            var client = new HttpClient { BaseAddress = baseAddress };
            if (!string.IsNullOrEmpty(_brand))
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", _brand);
            // TryAddWithoutValidation accepts values the strict parser would reject, and it
            // returns false instead of throwing for a name that cannot go on a request.
            foreach (var header in _headers.Where(h => h.Value != null))
                client.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
            if (_token != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token);
            Client = client;
        }

        /// <summary>
        /// The token is stored first so a later UpdateClient keeps it, then set on the current
        /// client so the next request carries it.
        /// </summary>
        public void AddAuthorization(string token)
        {
            _token = token;
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        /// <summary>
        /// Also recorded in _headers so the header survives UpdateClient; setting the same name
        /// again overwrites the stored value.
        /// </summary>
        public void AddRequestHeader(string name, string value)
        {
            _headers[name] = value;
            Client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
        }

        public void RemoveRequestHeader(string name)
        {
            _headers.Remove(name);
            Client.DefaultRequestHeaders.Remove(name);
        }

        // Get

        public Task<TModel> GetAsync<TModel>(string content) where TModel : class
        {
            // A GET sends no body; an empty response body gives null.
            return SendAsync<TModel>(HttpMethod.Get, content, null);
        }

        public TModel Get<TModel>(string content) where TModel : class
        {
            return GetAsync<TModel>(content).GetAwaiter().GetResult();
        }

        // Post

        public Task<TModel> PostAsync<TModel>(string url, string content) where TModel : class
        {
            // Wraps the string as UTF-8 with the configured Post media type; the HttpContent
            // overload sends prepared content, such as multipart, as it is.
            return SendAsync<TModel>(HttpMethod.Post, url, StringBody(content, _configure.PostMediaType));
        }

        public Task<TModel> PostAsync<TModel>(string url, HttpContent content) where TModel : class
        {
            return SendAsync<TModel>(HttpMethod.Post, url, content);
        }

        public TModel Post<TModel>(string url, string content) where TModel : class
        {
            return PostAsync<TModel>(url, content).GetAwaiter().GetResult();
        }

        // Put

        public Task<TModel> PutAsync<TModel>(string url, string content) where TModel : class
        {
            return SendAsync<TModel>(HttpMethod.Put, url, StringBody(content, _configure.PutMediaType));
        }

        public TModel Put<TModel>(string url, string content) where TModel : class
        {
            return PutAsync<TModel>(url, content).GetAwaiter().GetResult();
        }

        // Delete

        public async Task DeleteAsync(string url)
        {
            // The body is ignored and the response is disposed at once; a status outside 2xx still
            // throws from SendRawAsync.
            using (await SendRawAsync(HttpMethod.Delete, url, null)) { }
        }

        public void Delete(string url)
        {
            DeleteAsync(url).GetAwaiter().GetResult();
        }

        // Upload file

        public async Task<bool> UploadImageAsync(string url, string path, Stream stream)
        {
            var part = new StreamContent(stream);
            part.Headers.ContentType = new MediaTypeHeaderValue(GetStringValue(_configure.ImageMediaType));
            // Form part named by ImageFileKey, with the file name taken from path, e.g.
            // "/photos/kid.jpg" gives "kid.jpg".
            var content = new MultipartFormDataContent { { part, _configure.ImageFileKey, Path.GetFileName(path) } };
            // Uses Send, not SendRawAsync, so a status outside 2xx returns false instead of
            // throwing; an unreachable server still throws ConnectionErrorException.
            using (var response = await Send(HttpMethod.Post, url, content))
                return response.IsSuccessStatusCode;
        }

        public bool UploadImage(string url, string path, Stream stream)
        {
            return UploadImageAsync(url, path, stream).GetAwaiter().GetResult();
        }

        public Task<bool> UploadImageAsync(string url, string path, byte[] bytes)
        {
            return UploadImageAsync(url, path, new MemoryStream(bytes));
        }

        public bool UploadImage(string url, string path, byte[] bytes)
        {
            return UploadImageAsync(url, path, bytes).GetAwaiter().GetResult();
        }

        // Download file

        public async Task<Stream> DownloadFileAsync(string url)
        {
            // Buffers the whole body into a new MemoryStream before the response is disposed, so
            // the returned stream stays readable and starts at position 0.
            using (var response = await SendRawAsync(HttpMethod.Get, url, null))
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
        }

        public Stream DownloadFile(string url)
        {
            return DownloadFileAsync(url).GetAwaiter().GetResult();
        }

        private async Task<TModel> SendAsync<TModel>(HttpMethod method, string url, HttpContent content) where TModel : class
        {
            using (var response = await SendRawAsync(method, url, content))
            {
                var body = await response.Content.ReadAsStringAsync();
                // An empty or whitespace body, as with 204 No Content, gives null instead of a
                // JSON error; otherwise Json.NET maps the body onto TModel.
                return string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<TModel>(body);
            }
        }

        /// <summary>
        /// On success the caller owns the returned response and must dispose it.
        /// </summary>
        private async Task<HttpResponseMessage> SendRawAsync(HttpMethod method, string url, HttpContent content)
        {
            var response = await Send(method, url, content);
            if (response.IsSuccessStatusCode)
                return response;
            // The body is read before disposal so its message can go into the exception; when
            // ErrorMessage finds nothing, the reason phrase, e.g. "Not Found", is used.
            using (response)
            {
                var body = await response.Content.ReadAsStringAsync();
                throw new ResponseException(response.StatusCode, ErrorMessage(body) ?? response.ReasonPhrase);
            }
        }

        private async Task<HttpResponseMessage> Send(HttpMethod method, string url, HttpContent content)
        {
            try
            {
                // Only an HttpRequestException with a socket or IO cause is turned into
                // ConnectionErrorException; other failures, such as the TaskCanceledException of a
                // timeout, pass through unchanged.
                return await Client.SendAsync(new HttpRequestMessage(method, url) { Content = content });
            }
            catch (HttpRequestException ex) when (ex.InnerException is SocketException || ex.InnerException is IOException)
            {
                throw new ConnectionErrorException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The "message" of a JSON error body, else the body itself.
        /// </summary>
        private static string ErrorMessage(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return null;
            try
            {
                // {"message":"Card expired"} gives "Card expired"; a JSON array, or an object
                // without "message", gives the whole body; text that is not JSON reaches the catch
                // and also gives the body.
                return JToken.Parse(body) is JObject json && json["message"] != null ? (string)json["message"] : body;
            }
            catch (JsonReaderException)
            {
                return body;
            }
        }

        private static StringContent StringBody(string content, MediaType mediaType)
        {
            // A null content string is sent as an empty body.
            return new StringContent(content ?? string.Empty, Encoding.UTF8, GetStringValue(mediaType));
        }

        private static string GetStringValue(MediaType mediaType)
        {
            // Reads the StringValueAttribute on the enum member of that name; First throws if the
            // member has none.
            return typeof(MediaType).GetField(mediaType.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), false)
                .Cast<StringValueAttribute>()
                .First().Value;
        }
    }
}
