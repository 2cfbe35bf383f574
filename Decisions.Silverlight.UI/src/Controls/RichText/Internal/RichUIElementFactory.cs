using System;
using System.Windows;

namespace Decisions.Silverlight.UI.Controls.RichText.Internal
{
    /// <summary>Makes the elements the rich text editor can insert.</summary>
    internal static class RichUIElementFactory
    {
        public static UIElement CreateLink(string label, string navigateUri) => new LinkElement { Label = label, NavigateUri = navigateUri };

        public static UIElement CreateImage(string source, double width, double height) => new ImageElement { Source = source, ImageWidth = width, ImageHeight = height };
    }
}
