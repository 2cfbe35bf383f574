/*
 * Concrete font model for fonts that aren't labels, adding nothing to the base conversion.
 */
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public class FontModel : AbstractFontModel
    {
        public FontModel(ThemeFont font) : base(font) { }
    }
}
