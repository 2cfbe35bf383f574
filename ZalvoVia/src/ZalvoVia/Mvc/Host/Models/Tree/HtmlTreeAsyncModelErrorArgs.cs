/*
 * Event arguments carrying the exception from an asynchronous tree model operation; Error is set
 * only through the constructor.
 */
using System;

namespace ZalvoVia.Mvc.Host.Models.Tree
{
    public sealed class HtmlTreeAsyncModelErrorArgs : EventArgs
    {
        public Exception Error { get; private set; }

        public HtmlTreeAsyncModelErrorArgs(Exception error)
        {
            this.Error = error;
        }
    }
}
