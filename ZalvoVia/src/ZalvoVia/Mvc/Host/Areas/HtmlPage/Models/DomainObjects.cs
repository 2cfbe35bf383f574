/*
 * Holds the data for showing an image: its size, content alignment, stretch mode, URL and an
 * optional source. SilverImageSource is the base class for image sources. Load calls the
 * overridable LoadSafe, which returns null in the base class. When no image comes back, Load
 * throws and then catches its own exception, so a failed load is neither returned nor reported to
 * the caller.
 */
using System;
using System.Drawing;

using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public sealed class SilverImage
    {
        public SilverImageSource currentSource = null;

        public double Width;

        public double Height;

        /// <summary>
        /// The constructor overwrites these field values with Stretch. Any value set here is never seen
        /// after construction.
        /// </summary>
        public TemplateHorizontalAlignment HorizontalContentAlignment = TemplateHorizontalAlignment.Center;

        public TemplateVerticalAlignment VerticalContentAlignment = TemplateVerticalAlignment.Center;

        public string ImageUrl = string.Empty;

        public SilverImage()
        {
            HorizontalContentAlignment = TemplateHorizontalAlignment.Stretch;
            VerticalContentAlignment = TemplateVerticalAlignment.Stretch;
        }

        public Stretch ImageStretch { get; set; }
    }

    public abstract class SilverImageSource
    {
        internal virtual void Load()
        {
            try
            {
                Image image = this.LoadSafe();

                if (image == null)
                {
                    throw new InvalidOperationException("Image could be loaded from specified source.");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Derived sources override this method to supply the Image.
        /// </summary>
        protected virtual Image LoadSafe()
        {
            return null;
        }
    }
}
