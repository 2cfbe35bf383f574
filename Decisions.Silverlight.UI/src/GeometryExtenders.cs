/*
 * Point extension methods for plane geometry: straight-line distance, distance to a segment with
 * its projected point, line angle and conversion to polar form.
 */
using System;
using System.Windows;

namespace Decisions.Silverlight.UI
{
    public static class GeometryExtenders
    {
        public static double DistanceToPoint(this Point a, Point b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
        }

        public static double DistanceToSegment(this Point p, Point a, Point b)
        {
            Point b2;
            return p.DistanceToSegment(a, b, out b2);
        }

        public static double DistanceToSegment(this Point p, Point a, Point b, out Point c)
        {
            if(a.Equals(b))
            {
                c = a;
                return p.DistanceToPoint(a);
            }

            // t is the projection of p onto line ab as a fraction of ab; e.g. a=(0,0), b=(10,0),
            // p=(4,3) gives t=0.4 and c=(4,0).
            double t = ((p.X-a.X) * (b.X-a.X) + (p.Y-a.Y) * (b.Y-a.Y)) / ((b.X-a.X) * (b.X-a.X) + (b.Y-a.Y)*(b.Y-a.Y));
            c = new Point(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);

            // Outside the segment, the nearest endpoint gives the distance.
            if (t <= 0) return p.DistanceToPoint(a);
            if (t >= 1) return p.DistanceToPoint(b);
            
            // The cross product over the squared length, times the length, is the perpendicular
            // distance; in the example -30/100 = -0.3, and 0.3 × 10 = 3.
            double distance = ((a.Y - p.Y) * (b.X - a.X) - (a.X - p.X) * (b.Y - a.Y)) / ((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y)); 
            return Math.Abs(distance) * a.DistanceToPoint(b);
        }

        public static double AngleOfLine(this Point a, Point b)
        {
            // The angle is in radians from the positive x axis, in the range −π to π.
            return Math.Atan2((b.Y - a.Y), (b.X - a.X));
        }

        public static PolarPoint ToPolar(this Point p, Point center)
        {
            return new PolarPoint(center, center.AngleOfLine(p), center.DistanceToPoint(p));
        }
    }
}
