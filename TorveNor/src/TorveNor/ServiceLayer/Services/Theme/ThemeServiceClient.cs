using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Theme
{
    public class ThemeServiceClient : ServiceClient<IThemeService>
    {
        public string[] GetThemeNames(AbstractUserContext userContext) { return Call(s => s.GetThemeNames(userContext)); }
        public ThemeData GetThemeDataByName(AbstractUserContext userContext, string themeName) { return Call(s => s.GetThemeDataByName(userContext, themeName)); }
        public void GenerateCssFromTheme(string themeName, string css) { Call(s => s.GenerateCssFromTheme(themeName, css)); }
        public ThemeCss GetMobileTheme(string themeName) { return Call(s => s.GetMobileTheme(themeName)); }
        public ThemeCss GetThemeCss(string themeName) { return Call(s => s.GetThemeCss(themeName)); }
        public byte[] GetDocumentData(string documentId) { return Call(s => s.GetDocumentData(documentId)); }
    }
}
