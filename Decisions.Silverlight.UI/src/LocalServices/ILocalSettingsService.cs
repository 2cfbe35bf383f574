/*
 * Local settings, loaded and removed either by type or by name, and saved from an object or from
 * raw bytes.
 */
namespace Decisions.Silverlight.UI.LocalServices
{
    public interface ILocalSettingsService
    {
        T LoadSettings<T>();
        T LoadSettings<T>(string name);
        void SaveSettings(object instance);
        void SaveSettings(string name, object instance);
        void SaveSettings(string name, byte[] buffer);
        void RemoveSettings<T>();
        void RemoveSettings(string name);
    }
}
