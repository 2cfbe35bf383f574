using System;

namespace Decisions.Silverlight.UI.Workers
{
    /// <summary>The exception that ended a background worker.</summary>
    public class BackgroundWorkerCrashedArgs : EventArgs
    {
        public BackgroundWorkerCrashedArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
