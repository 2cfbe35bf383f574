using System;
using System.Drawing;
using System.Linq;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public abstract class AbstractThemeColorModel
    {
        /// <summary>
        /// Create an Rgba string from the color or from the color reference in the given theme.
        /// </summary>
        /// <param name="color">Hex color, known .NET color or references someting in theme.</param>
        /// <param name="themeData"></param>
        public static string GetRgbaFromColor(string color, ThemeData themeData)
        {
            // Only a "{StaticResource Name}" reference is looked up in the theme. For
            // "{StaticResource Accent}", 16 characters are skipped and the closing brace is
            // dropped, which leaves "Accent".
            if (color.StartsWith("{StaticResource "))
            {
                // Make sure the color is in the theme
                string colorName = color.Substring(16, color.Length - 1 - 16);
                ThemeColor colorInTheme = themeData.Colors.FirstOrDefault(c => string.Equals(c.Name, colorName));
                if (colorInTheme != null) return HtmlColorToRgba(colorInTheme.Color);
            }
            else
            {
                return HtmlColorToRgba(color);
            }
            // This is reached only when a referenced name is not found among the theme colours.
            // The bad input is echoed inside a CSS comment.
            return "rgba(0, 0, 0, 1) /*fallback color because color is " + color + " */";
        }

        /// <summary>
        /// Convert given strings into argb hex
        /// </summary>
        /// <param name="color"></param>
        /// <param name="themeData"></param>
        /// <returns>Given color in #AARRGGBB format</returns>
        public static string GetArgbFromColor(string color, ThemeData themeData)
        {
            string hex = string.Empty;

            if (color.StartsWith("#"))
            {
                hex = color;
            }
            else if (color.StartsWith("{StaticResource "))
            {
                // Make sure the color is in the theme
                string colorName = color.Substring(16, color.Length - 1 - 16);
                ThemeColor colorInTheme = themeData.Colors.FirstOrDefault(c => string.Equals(c.Name, colorName));
                if (colorInTheme != null) hex = colorInTheme.Color;
            }

            // Default to known colors if we don't already have a hex string.
            if (String.IsNullOrEmpty(hex))
            {
                try
                {
                    // When the name is not a known colour, FromName returns a colour with all
                    // channels zero, so the result becomes "#FF000000".
                    Color c = System.Drawing.Color.FromName(color);
                    hex = "#FF" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
                }
                catch (Exception) { }
            }

            // Normalize the Hex string.
            if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsIEBrowser())
            {
                // It is an IE Browser
                if (hex.Length > 7)
                {
                    // For IE, hex strings longer than seven characters lose the "#AA" prefix. For
                    // example, "#80FF0000" becomes "#FF0000", so alpha is lost.
                    var normalizedHex = hex.Substring(3);
                    return string.Format("#{0}", normalizedHex);
                }
            }
            // If hex is still empty here, black is the fallback. The IE branch above only trims
            // strings that are longer than seven characters.
            if (string.IsNullOrEmpty(hex)) hex = "#FF000000";

            return hex;
        }

        /// <summary>
        /// Convert an html color to rgba
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static string HtmlColorToRgba(string color)
        {
            System.Drawing.Color c = System.Drawing.ColorTranslator.FromHtml(color);
            // Alpha is scaled from 0–255 to 0–1 with decimal arithmetic. For example, A=128 gives
            // 128/255, about 0.50196.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0}, {1}, {2}, {3})", c.R, c.G, c.B, c.A / 255.0m);
        }
        protected Func<string> _colorFunc;
        protected ThemeData _themeData;

        /// <summary>
        /// Color can start with '{StaticResource', contain hex color or be name of html color
        /// </summary>
        public string Color
        {
            get
            {
                return _colorFunc();
            }
        }

        /// <summary>
        /// Builds the view model with the given color func and theme data.
        /// </summary>
        /// <param name="colorFunc"></param>
        /// <param name="themeData"></param>
        protected AbstractThemeColorModel(Func<string> colorFunc, ThemeData themeData)
        {
            // Both arguments are required because Color and ToString use them on every call.
            if (colorFunc == null) throw new ArgumentNullException("colorFunc");
            if (themeData == null) throw new ArgumentNullException("themeData");
            _colorFunc = colorFunc;
            _themeData = themeData;
        }

        /// <summary>
        /// IE gets a hex string, and other browsers get an rgba string. The colour function is
        /// evaluated again on every call.
        /// </summary>
        public override string ToString()
        {
            if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsIEBrowser())
            {
                return GetArgbFromColor(Color, _themeData);
            }
            else return GetRgbaFromColor(Color, _themeData);
        }

        public string ToString(bool hex)
        {
            if (hex) return GetArgbFromColor(Color, _themeData);
            return ToString();
        }

    }
}
