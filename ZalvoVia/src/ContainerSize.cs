/*
 * Holds a height and width pair, set through its properties or the two-argument constructor.
 */
using System.Web;

public class ContainerSize
{
    public ContainerSize()
    {
    }
    public ContainerSize(double height, double width)
    {
        Height = height;
        Width = width;
    }

    public double Height { get; set; }
    public double Width { get; set; }
}
