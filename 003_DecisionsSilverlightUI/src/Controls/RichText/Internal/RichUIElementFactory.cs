using System;
using System.Windows;

namespace Decisions.Silverlight.UI.Controls.RichText.Internal
{
    /// <summary>Makes the elements the rich text editor can insert.</summary>
    internal static class RichUIElementFactory
    {
        public static UIElement CreateLink(string label, string navigateUri) => new LinkElement { Label = label, NavigateUri = navigateUri };

        public static UIElement CreateImage(Uri source, double width, double height) => new ImageElement { Source = source == null ? null : source.OriginalString, ImageWidth = width, ImageHeight = height };
    }
}
