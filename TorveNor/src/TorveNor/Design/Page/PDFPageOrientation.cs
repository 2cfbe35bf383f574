/*
 * Portrait or Landscape; Portrait, the zero value, is the default.
 */
namespace TorveNor.Design.Page
{
    public enum PDFPageOrientation
    {
        Portrait,
        Landscape
    }
}
