/*
 * Five page sizes; Letter, the zero value, is the default.
 */
namespace TorveNor.Design.Page
{
    public enum PDFPageSize
    {
        Letter,
        Legal,
        A3,
        A4,
        A5
    }
}
