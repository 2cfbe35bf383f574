/*
 * Enums for a container background: what fills it, plus its horizontal and vertical alignment,
 * each starting at value 0.
 */
namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>What fills a container's background.</summary>
    public enum SilverContainerBackgroundType
    {
        Transparent,
        Color,
        Image
    }

    public enum SilverContainerBackgroundAlignmentX
    {
        Left,
        Center,
        Right
    }

    public enum SilverContainerBackgroundAlignmentY
    {
        Top,
        Center,
        Bottom
    }
}
