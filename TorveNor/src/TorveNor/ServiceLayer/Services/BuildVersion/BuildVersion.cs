/*
 * Holds a program version and its build time, and formats them as one line for display.
 */
using System;

namespace TorveNor.ServiceLayer.Services.BuildVersion
{
    [Serializable]
    public class BuildVersion
    {
        public Version Version { get; set; }
        public DateTime BuildDate { get; set; }

        public override string ToString()
        {
            // Prints the date as year-month-day and the time on a 24-hour clock to the minute,
            // with no seconds. A null Version prints as empty.
            return string.Format("Version {0} built {1:yyyy-MM-dd HH:mm}", Version, BuildDate);
        }
    }
}
