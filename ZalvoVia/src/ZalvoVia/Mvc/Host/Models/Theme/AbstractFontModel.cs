/*
 * Turns a theme font into CSS-ready strings: the size becomes a pixel value formatted with the
 * invariant culture, and the bold and italic flags become "Bold"/"Normal" and "Italic"/"Normal".
 */
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public abstract class AbstractFontModel
    {
        public string FontName { get; private set; }
        public string FontWeight { get; private set; }
        public string FontSize { get; private set; }
        public string FontStyle { get; private set; }

        protected AbstractFontModel(ThemeFont font)
        {
            FontName = font.FontName;
            FontSize = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}px", font.Size);
            FontWeight = font.Bold ? "Bold" : "Normal";
            FontStyle = font.Italic ? "Italic" : "Normal";
        }
    }
}
