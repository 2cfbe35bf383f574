/*
 * Registers an attached Styles property that holds a StylesCollection and defaults to null. Its
 * static get and set accessors read and write that value on any DependencyObject.
 */
using System.Windows;

namespace Decisions.Silverlight.UI.Themes
{
    /// <summary>Attached properties a theme sets on controls.</summary>
    public static class ThemeProperties
    {
        public static readonly DependencyProperty StylesProperty =
            DependencyProperty.RegisterAttached("Styles", typeof(StylesCollection), typeof(ThemeProperties), new PropertyMetadata(null));

        /// <summary>
        /// An element on which no Styles value was ever set gives the registered default, null.
        /// </summary>
        public static StylesCollection GetStyles(DependencyObject element) => (StylesCollection)element.GetValue(StylesProperty);

        public static void SetStyles(DependencyObject element, StylesCollection value) => element.SetValue(StylesProperty, value);
    }
}
