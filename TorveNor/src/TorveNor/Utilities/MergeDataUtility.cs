using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace TorveNor.Utilities
{
    /// <summary>Fills the merge fields of a merge-text template (the merge editor writes each field as &lt;input name="Field"&gt;) from named values.</summary>
    public static class MergeDataUtility
    {
        private static readonly Regex field = new Regex("<input\\b[^>]*\\bname\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>", RegexOptions.IgnoreCase);

        /// <summary>A field with no value becomes empty; raw leaves the values as they are, otherwise they are HTML-encoded.</summary>
        public static string GetRawMergedString(string template, IDictionary<string, object> items, bool raw)
        {
            if (template == null)
                return null;
            return field.Replace(template, m =>
            {
                object value;
                string text = items != null && items.TryGetValue(m.Groups[1].Value, out value) && value != null ? value.ToString() : string.Empty;
                return raw ? text : WebUtility.HtmlEncode(text);
            });
        }
    }
}
