/*
 * Generic source returning one object of type T on request.
 */
namespace Decisions.Silverlight.UI.Providers
{
    public interface IProvider<T>
    {
        T GetProvidedStuff();
    }
}
