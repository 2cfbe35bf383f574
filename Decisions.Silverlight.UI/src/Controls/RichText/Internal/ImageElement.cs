using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using C1.Silverlight.RichTextBox.Documents;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.RichText.Internal
{
    /// <summary>An image in the rich text (&lt;img src width height&gt;), its address and size edited in a property grid.</summary>
    public class ImageElement : ContentControl, IRichUIElement
    {
        readonly Image image = new Image();
        string source;
        C1Inline container;

        internal ImageElement()
        {
            Content = image;
        }

        [PropertyClassification(0, "Image URI", "Image")]
        public string Source
        {
            get { return source; }
            set
            {
                source = value;
                image.Source = string.IsNullOrEmpty(value) ? null : new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            }
        }

        [PropertyClassification(1, "Width", "Image")]
        public double ImageWidth
        {
            get { return image.Width; }
            set { image.Width = value; }
        }

        [PropertyClassification(2, "Height", "Image")]
        public double ImageHeight
        {
            get { return image.Height; }
            set { image.Height = value; }
        }

        public void SetElement(XElement element)
        {
            if (element == null || element.Name != "img") throw new InvalidOperationException("Invalid element type.");
            var src = element.Attribute("src");
            if (src != null) Source = src.Value;
            double size;
            var width = element.Attribute("width");
            if (width != null && double.TryParse(width.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out size)) ImageWidth = size;
            var height = element.Attribute("height");
            if (height != null && double.TryParse(height.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out size)) ImageHeight = size;
        }

        public XElement GetElement()
        {
            var element = new XElement("img");
            if (!string.IsNullOrWhiteSpace(source)) element.SetAttributeValue("src", source);
            if (!double.IsNaN(ImageWidth)) element.SetAttributeValue("width", ImageWidth.ToString(CultureInfo.InvariantCulture));
            if (!double.IsNaN(ImageHeight)) element.SetAttributeValue("height", ImageHeight.ToString(CultureInfo.InvariantCulture));
            return element;
        }

        public void ShowContextMenu()
        {
            var menu = new ContextMenuView(new[] { new ContextMenuItem("Delete", item => { if (container != null) container.Remove(); }) { Disabled = container == null } });
            menu.AutoCloseMenu = menu.AutoHideMenu = true;
            menu.ShowAtRight(this);
        }

        /// <summary>Opens the image on its own in a new browser window.</summary>
        public void RunAction()
        {
            Uri uri;
            if (Uri.TryCreate(source, UriKind.Absolute, out uri))
                System.Windows.Browser.HtmlPage.Window.Navigate(uri, "_blank");
        }

        public C1Inline GetRuntimeView() => new C1InlineUIContainer { Content = new Image { Source = image.Source, Width = ImageWidth, Height = ImageHeight } };

        public C1Inline GetDesignTimeView() => GetRuntimeView();

        public void SetDesignContainer(C1Inline container)
        {
            this.container = container;
        }
    }
}
