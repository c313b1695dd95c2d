using System;

namespace Parents.SoldeDex.Communication.RestService.Exceptions
{
    /// <summary>
    /// The server could not be reached, so no response came back.
    /// </summary>
    public class ConnectionErrorException : Exception
    {
        public ConnectionErrorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
