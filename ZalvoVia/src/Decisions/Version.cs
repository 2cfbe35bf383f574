/*
 * Holds the build version text and parses it into System.Version on each access.
 */
namespace Decisions
{
    public class Version
    {
        public const string VERSION = "3.0.1.22298";

        private Version()
        {
        }

        public static System.Version VERSION_AS_VERSION
        {
            get { return new System.Version(VERSION); }
        }
    }
}
