using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace TorveNor
{
    /// <summary>Text helpers: HTML to plain text, wildcards, names.</summary>
    public static class StringUtils
    {
        private static readonly Regex lineBreakTags = new Regex(@"<\s*(br|/p|/div|/li|/tr|/h\d)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex tags = new Regex(@"<[^>]*>");
        private static readonly Regex hiddenElements = new Regex(@"<\s*(script|style|head)\b[^>]*>.*?<\s*/\s*\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex body = new Regex(@"<\s*body\b[^>]*>(.*?)<\s*/\s*body\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The plain text of an HTML fragment: tags dropped (line-ending tags become line breaks) and entities decoded.</summary>
        public static string HtmlToAscii(string html)
        {
            return GetAsciiText(html, true, true, true);
        }

        /// <summary>The plain text of the rich text editor's HTML.</summary>
        public static string ConvertCustomHtmlToAscii(string html)
        {
            return HtmlToAscii(html);
        }

        /// <summary>Plain text of <paramref name="text"/>: with <paramref name="removeTags"/> its tags dropped, with <paramref name="decodeEntities"/> its entities decoded, and unless <paramref name="keepLineBreaks"/> on one line.</summary>
        public static string GetAsciiText(string text, bool keepLineBreaks, bool decodeEntities, bool removeTags)
        {
            if (string.IsNullOrEmpty(text)) return text;
            if (removeTags) text = tags.Replace(lineBreakTags.Replace(hiddenElements.Replace(text, ""), m => m.Value + "\n"), "");
            if (decodeEntities) text = WebUtility.HtmlDecode(text);
            if (!keepLineBreaks) text = Regex.Replace(text, @"\s*[\r\n]+\s*", " ");
            return text.Trim();
        }

        /// <summary>The HTML without script, style and head elements and without comments.</summary>
        public static string CleanupHtml(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            return Regex.Replace(hiddenElements.Replace(html, ""), @"<!--.*?-->", "", RegexOptions.Singleline);
        }

        /// <summary>What lies inside the body element, or the whole text when it has none.</summary>
        public static string GetBodyInnerHtml(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            Match match = body.Match(html);
            return match.Success ? match.Groups[1].Value : html;
        }

        /// <summary>Whether <paramref name="text"/> matches a pattern with * (any run) and ? (one character), ignoring case.</summary>
        public static bool MatchWildcard(string pattern, string text)
        {
            if (pattern == null || text == null) return false;
            string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>Only letters, digits and underscores are kept, so the text can name a variable or an HTML id.</summary>
        public static string StripInvalidCharactersFromVariableName(string name)
        {
            return name == null ? null : new string(name.Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
        }

        /// <summary>As <see cref="StripInvalidCharactersFromVariableName"/>; a leading digit gets an underscore before it, so the result is a C# identifier.</summary>
        public static string StripInvalidCharactersFromLanguageName(this string name)
        {
            string stripped = StripInvalidCharactersFromVariableName(name);
            return !string.IsNullOrEmpty(stripped) && char.IsDigit(stripped[0]) ? "_" + stripped : stripped;
        }

        /// <summary>"FirstName" gives "First Name"; runs of capitals stay together ("HTMLPage" gives "HTML Page").</summary>
        public static string SplitCamelCaseString(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return Regex.Replace(text, @"(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }

        /// <summary>A name as a label: underscores become spaces and camel case is split.</summary>
        public static string CleanupString(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return Regex.Replace(SplitCamelCaseString(text.Replace('_', ' ')), @"\s+", " ").Trim();
        }
    }
}
