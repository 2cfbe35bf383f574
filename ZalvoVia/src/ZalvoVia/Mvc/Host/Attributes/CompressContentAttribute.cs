/*
 * Before the action runs, wraps the response's output filter in a gzip or deflate compressor
 * chosen from the request's Accept-Encoding header, and sets Content-Encoding to match, so
 * everything written afterwards is compressed.
 */
using System.IO.Compression;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Attributes
{
    /// <summary>
    /// Compresses the action's response with gzip or deflate when the browser accepts one of them.
    /// </summary>
    public class CompressContentAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var request = filterContext.HttpContext.Request;
            var response = filterContext.HttpContext.Response;
            string acceptEncoding = (request.Headers["Accept-Encoding"] ?? string.Empty).ToLowerInvariant();
            // gzip is chosen when both are listed. With neither, or with no header at all, the
            // response is left uncompressed.
            if (acceptEncoding.Contains("gzip"))
            {
                response.AppendHeader("Content-Encoding", "gzip");
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
            }
            else if (acceptEncoding.Contains("deflate"))
            {
                response.AppendHeader("Content-Encoding", "deflate");
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
            }
        }
    }
}
