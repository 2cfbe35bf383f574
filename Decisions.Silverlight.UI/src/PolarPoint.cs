using System.Windows;

namespace Decisions.Silverlight.UI
{
    /// <summary>A point given by its angle (radians) and distance from a center.</summary>
    public struct PolarPoint
    {
        public PolarPoint(Point center, double angle, double distance)
            : this()
        {
            Center = center;
            Angle = angle;
            Distance = distance;
        }

        public Point Center { get; private set; }
        public double Angle { get; private set; }
        public double Distance { get; private set; }
    }
}
