using System.Net;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Communication.RestService.Signals
{
    /// <summary>
    /// An error to show to the user; ErrorManager picks the text by StatusCode.
    /// </summary>
    public class ErrorSignal : BaseSignal
    {
        public ErrorSignal(string title, string message, HttpStatusCode statusCode)
        {
            Title = title;
            Message = message;
            StatusCode = statusCode;
        }

        public string Title { get; }

        public string Message { get; }

        public HttpStatusCode StatusCode { get; }
    }
}
