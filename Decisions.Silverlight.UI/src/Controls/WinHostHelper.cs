namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>Whether the application runs inside a desktop window host (set by that host at start).</summary>
    public static class WinHostHelper
    {
        public static bool IsAppHostedFromWinHost { get; set; }
    }
}
