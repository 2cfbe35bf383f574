using System.Diagnostics;
using System.IO;

namespace Decisions.CLI.Host.Utilities
{
    public static class UIHelper
    {
        /// <summary>
        /// Opens the url in the desktop's browser.
        /// </summary>
        public static void LaunchUrl(string url, TextReader input, TextWriter output)
        {
            output.WriteLine("opening {0}", url);
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
