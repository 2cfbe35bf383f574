using System.Linq;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>The stored settings entity of a module (one row of its table).</summary>
    public static class ModuleSettingsAccessor<T> where T : class, new()
    {
        private static T settings;

        /// <summary>The stored settings, or new ones when none are stored; <see cref="SaveSettings"/> stores what this gave.</summary>
        public static T GetSettings()
        {
            settings = new ORM<T>().Fetch().FirstOrDefault() ?? new T();
            return settings;
        }

        public static void SaveSettings()
        {
            new ORM<T>().Store(settings ?? GetSettings());
        }
    }
}
