/*
 * Application exception for notification routine failures. Each constructor logs the message,
 * prefixed with the class name, through the container's TracerX Logger; the inner-exception form
 * also logs that exception's stack trace.
 */
using System;
using SolroRix.Helper;

namespace SolroRix.Exceptions
{
    public class NotificationRoutineException : ApplicationException
    {
        public NotificationRoutineException(String exceptionMessage)
            : base(exceptionMessage)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof (TracerX.Logger)) as TracerX.Logger;
            _log.Error("NotificationRoutineException - " + exceptionMessage);
        }

        public NotificationRoutineException(String exceptionMessage, Exception ex)
            : base(exceptionMessage, ex)
        {
            var _log = MelretroAppContainer.ResolveInstance(typeof (TracerX.Logger)) as TracerX.Logger;
            _log.Error("NotificationRoutineException - " + exceptionMessage, ex.StackTrace);
        }
    }
}
