using System.Windows;
using System.Windows.Media;

namespace Decisions.Silverlight.UI.Providers
{
    /// <summary>
    /// Finds an object of type T for an element: the nearest ancestor (the element included) that is a T,
    /// provides a T (IProvider&lt;T&gt;) or holds one (IProviderContainer).
    /// </summary>
    public static class ProviderExtenders
    {
        public static T GetProvidedStuff<T>(this DependencyObject element)
        {
            for (DependencyObject current = element; current != null; current = Parent(current))
            {
                if (current is T)
                    return (T)(object)current;
                if (current is IProvider<T>)
                    return ((IProvider<T>)current).GetProvidedStuff();
                var container = current as IProviderContainer;
                if (container != null && container.HasProvidedObject(typeof(T)))
                    return container.GetProvidedObject<T>();
            }
            return default(T);
        }

        static DependencyObject Parent(DependencyObject element)
        {
            var parent = element is Visual ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
