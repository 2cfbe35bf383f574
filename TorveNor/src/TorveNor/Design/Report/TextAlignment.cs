/*
 * The horizontal alignments report text can take: left, center or right.
 */
namespace TorveNor.Design.Report
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
