/*
 * Converts a bound bool to Visibility and back. Only a boxed true gives Visible; false, null or
 * any non-bool value gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Decisions.Silverlight.UI.XamlConverters
{
    /// <summary>true shows, false collapses.</summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gives true only for Visible. Collapsed, Hidden, null or a non-Visibility value all give
        /// false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is Visibility && (Visibility)value == Visibility.Visible;
    }
}
