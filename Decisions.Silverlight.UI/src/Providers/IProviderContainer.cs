/*
 * Lookup of provided objects by type, with generic and Type-based getters.
 */
using System;

namespace Decisions.Silverlight.UI.Providers
{
    public interface IProviderContainer
    {
        bool HasProvidedObject(Type type);
        T GetProvidedObject<T>();
        object GetProvidedObject(Type type);
    }
}
