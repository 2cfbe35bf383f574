/*
 * Holds the URL of an image source and rejects blank input when it is constructed.
 */
using ZalvoVia.Mvc.Host;
using System;
using System.Drawing;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public sealed class UrlImageSource : SilverImageSource
    {
        private string url;

        public UrlImageSource(string url)
        {
            // Whitespace-only strings are rejected as well, and they raise ArgumentNullException
            // even though the argument is not null.
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentNullException("url");
            this.url = url;
        }

        protected override Image LoadSafe()
        {
            return null;
        }

    }
}
