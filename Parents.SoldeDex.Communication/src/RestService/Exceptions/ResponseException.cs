using System;
using System.Net;

namespace Parents.SoldeDex.Communication.RestService.Exceptions
{
    /// <summary>
    /// The server answered with a status outside 2xx. Message holds the server's message.
    /// </summary>
    public class ResponseException : Exception
    {
        public ResponseException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}
