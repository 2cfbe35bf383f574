/*
 * Serves an image as a PNG file response: the constructors hand the base file result a memory
 * stream made by GetMemoryStream, which scales the input to fit the requested size while keeping
 * its aspect ratio. The one-argument constructor passes the image's own width and height, so the
 * image keeps its size.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using System.Web.Mvc;

public class ImageResult : FileStreamResult
{
    public ImageResult(Image input) : this(input, input.Width, input.Height)
    {
    }

    public ImageResult(Image input, int width, int height) : base(GetMemoryStream(input, width, height, ImageFormat.Png), "image/png")
    {
    }

    private static MemoryStream GetMemoryStream(Image input, int width, int height, ImageFormat fmt)
    {
        var memoryStream = new MemoryStream();
        try
        {
            // The longer side keeps the requested size and the other side is recomputed, so an
            // 800x400 input asked for 200x200 gives height 400*200/800 = 100, a 200x100 result.
            if (input.Width > input.Height)
            {
                height = (input.Height * width) / input.Width;
            }
            else
            {
                width = (input.Width * height) / input.Height;
            }
            var cropped = new Bitmap(input, width, height);
            cropped.Save(memoryStream, ImageFormat.Png);
            // Save leaves the position at the end, and the file result streams from the current
            // position, so without rewinding the response would be empty.
            memoryStream.Position = 0;
        }
        catch (System.Exception)
        {
        }
        return memoryStream;
    }
}
