/*
 * Horizontal placement of tile content: left, center or right.
 */
namespace TorveNor.Design.Flow.CoreSteps.Metro
{
    public enum TileHorizontalAlign
    {
        Left,
        Center,
        Right
    }
}
