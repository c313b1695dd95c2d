/*
 * The base of every signal; the dispatcher stores a caught listener exception in Exception.
 */
using System;

namespace SelviLia.Framework.Mobile.Signaling.Base
{
    public class BaseSignal
    {
        public Exception Exception { get; set; }

        public string ErrorMessage { get; set; }
    }
}
