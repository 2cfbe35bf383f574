/*
 * Vertical placement of tile content: top, middle or bottom.
 */
namespace TorveNor.Design.Flow.CoreSteps.Metro
{
    public enum TileVerticalAlign
    {
        Top,
        Middle,
        Bottom
    }
}
