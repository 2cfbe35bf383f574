using System;
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Themes
{
    /// <summary>
    /// Styles controls from the application's theme resources by key: a style key picks a Style, a template key a
    /// ControlTemplate, an image key an image address.
    /// </summary>
    public class ThemeManager
    {
        public static readonly DependencyProperty StyleKeyProperty =
            DependencyProperty.RegisterAttached("StyleKey", typeof(string), typeof(ThemeManager), new PropertyMetadata(null, OnStyleKeyChanged));

        public static ThemeManager Instance { get; } = new ThemeManager();

        public static void SetStyleKey(FrameworkElement element, string key) => element.SetValue(StyleKeyProperty, key);

        public static string GetStyleKey(FrameworkElement element) => (string)element.GetValue(StyleKeyProperty);

        public static void SetTemplateKey(Control control, string key)
        {
            var template = Find(key) as ControlTemplate;
            if (template != null)
                control.Template = template;
        }

        public Style GetStyle(string key) => Find(key) as Style;

        /// <summary>The address of a themed image; the resource holds a Uri or its text.</summary>
        public string GetThemedImageByKey(string key)
        {
            var value = Find(key);
            return value is Uri ? ((Uri)value).OriginalString : value as string;
        }

        static void OnStyleKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var style = Instance.GetStyle(e.NewValue as string);
            if (style != null)
                ((FrameworkElement)d).Style = style;
        }

        static object Find(string key) => key == null || Application.Current == null ? null : Application.Current.TryFindResource(key);
    }

    public static class ThemeExtenders
    {
        public static void SetStyleKey(this FrameworkElement element, string key) => ThemeManager.SetStyleKey(element, key);
    }
}
