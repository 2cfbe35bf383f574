using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Theme
{
    [ServiceContract]
    public interface IThemeService
    {
        [OperationContract] string[] GetThemeNames(AbstractUserContext userContext);
        [OperationContract] ThemeData GetThemeDataByName(AbstractUserContext userContext, string themeName);
        [OperationContract] void GenerateCssFromTheme(string themeName, string css);
        [OperationContract] ThemeCss GetMobileTheme(string themeName);
        [OperationContract] ThemeCss GetThemeCss(string themeName);
        [OperationContract] byte[] GetDocumentData(string documentId);
    }
}
