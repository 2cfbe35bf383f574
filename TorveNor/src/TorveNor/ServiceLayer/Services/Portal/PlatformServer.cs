using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>
    /// A server of the platform, by its name (the settings' ServerName), with its last check-in.
    /// </summary>
    [ORMEntity("server")]
    public class PlatformServer : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string EntityName { get; set; }

        [ORMField("last_checkin_time")]
        public DateTime LastCheckinTime { get; set; }

        [ORMField]
        public bool CanBeJobServer { get; set; }

        /// <summary>
        /// This server's record; throws when the server is not registered.
        /// </summary>
        public static PlatformServer GetMe()
        {
            string name = Settings.GetSettings().ServerName;
            PlatformServer me = String.IsNullOrEmpty(name) ? null : new ORM<PlatformServer>().Fetch(name);
            if (me == null)
                throw new InvalidOperationException("server '" + name + "' is not registered");
            return me;
        }
    }
}
