using System;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>The error an async tree model met while initializing.</summary>
    public class SilverTreeAsyncModelErrorArgs : EventArgs
    {
        public SilverTreeAsyncModelErrorArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
