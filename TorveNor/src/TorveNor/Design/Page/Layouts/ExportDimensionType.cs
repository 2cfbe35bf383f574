/*
 * One unit of measure, Pixels, with Pixel as an alias of the same value.
 */
namespace TorveNor.Design.Page.Layouts
{
    public enum ExportDimensionType
    {
        Pixels,
        Pixel = Pixels
    }
}
