using Microsoft.Win32;

namespace TorveNor.Utilities
{
    /// <summary>Finds the web host (the portal's folder) where its installer registered it.</summary>
    public static class WebHostLocator
    {
        public static string GetWebHostLocalPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Decisions\\Web Host"))
                return key?.GetValue("WebHostLocalPath") as string;
        }
    }
}
