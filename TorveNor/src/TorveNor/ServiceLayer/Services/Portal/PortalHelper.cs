namespace TorveNor.ServiceLayer.Services.Portal
{
    public static class PortalHelper
    {
        /// <summary>The portal's address from the settings, without a closing slash.</summary>
        public static string GetBaseUrl()
        {
            return (Settings.GetSettings().PortalBaseUrl ?? string.Empty).TrimEnd('/');
        }
    }
}
