using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ScheduledJob
{
    /// <summary>
    /// Scheduled jobs compare times written by the application with the database's clock; this
    /// checks that the two clocks agree.
    /// </summary>
    public static class SQLDatetimeController
    {
        /// <summary>The largest difference taken as equal.</summary>
        public static readonly TimeSpan AllowedDifference = TimeSpan.FromMinutes(1);

        public static void Check()
        {
            DateTime databaseUtc = (DateTime)new DynamicORM().QueryScalar(cmd => "SELECT CAST(now() AT TIME ZONE 'UTC' AS timestamp)");
            TimeSpan difference = DateTime.UtcNow - databaseUtc;
            if (difference.Duration() > AllowedDifference)
                throw new Exception(String.Format("database time {0:u} (UTC) differs from application time {1:u} (UTC) by {2}", databaseUtc, DateTime.UtcNow, difference));
        }
    }
}
