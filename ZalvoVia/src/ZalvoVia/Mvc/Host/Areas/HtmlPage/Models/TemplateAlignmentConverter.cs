/*
 * Passes horizontal and vertical template alignment values through unchanged and throws
 * InvalidOperationException for anything else, including null; targetType, parameter and culture
 * are not read.
 */
using System;
using System.Globalization;

using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class TemplateAlignmentConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TemplateHorizontalAlignment)
            {
                return (TemplateHorizontalAlignment)value;
            }

            if (value is TemplateVerticalAlignment)
            {
                return (TemplateVerticalAlignment)value;
            }

            throw new InvalidOperationException("Invalid value to convert.");
        }
    }
}
