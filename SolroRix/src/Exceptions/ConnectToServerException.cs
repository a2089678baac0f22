/*
 * Application exception for server connection failures. Each constructor writes the message to the
 * TracerX Logger resolved from MelretroAppContainer, so merely creating one logs an error, even if
 * it is never thrown.
 */
using System;
using SolroRix.Helper;

namespace SolroRix.Exceptions
{
    public class ConnectToServerException : ApplicationException
    {
        public ConnectToServerException(String exceptionMessage)
            : base(exceptionMessage)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof (TracerX.Logger)) as TracerX.Logger;
            _log.Error("ConnectToServerException - " + exceptionMessage);
        }

        public ConnectToServerException(String exceptionMessage, Exception ex)
            : base(exceptionMessage, ex)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof (TracerX.Logger)) as TracerX.Logger;
            // The inner exception's stack trace is logged alongside the message.
            _log.Error("ConnectToServerException - " + exceptionMessage, ex.StackTrace);
        }
    }
}
