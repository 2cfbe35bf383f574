using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ClientEvents;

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

        /// <summary>Stores them and raises the client event "&lt;type name&gt;.Save" with them (the portal's caches listen for it).</summary>
        public static void SaveSettings()
        {
            new ORM<T>().Store(settings ?? GetSettings());
            ClientEventManagerService.RaiseEvent(typeof(T).Name + ".Save", settings);
        }
    }
}
