/*
 * Image element with its size in pixels; the HTML and Excel exports write no table for it.
 */
using TorveNor.ServiceLayer.Services.Image;

namespace TorveNor.Design.Page.Layouts
{
    public class ExportImage : ExportElement
    {
        public ImageInfo Image { get; set; }
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
    }
}
