using TorveNor;

namespace Decisions.Silverlight.UI.Logging
{
    public static class SilverLog
    {
        /// <summary>A log for the named part of the client.</summary>
        public static Log CreateLog(string name) => new Log(name);
    }
}
