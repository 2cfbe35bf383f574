/*
 * Three alignments; Left, the zero value, is what an unset alignment holds.
 */
namespace TorveNor.Design.Page.Layouts
{
    public enum ExportTextAlignment
    {
        Left,
        Center,
        Right
    }
}
