/*
 * Holds four edge lengths, set either all to one value or side by side, and treats two values as
 * equal only when all four sides match exactly.
 */
namespace System.Windows
{
    public struct Thickness
    {
        /// <summary>
        /// Each constructor chains to this() so the struct's auto-property backing fields are
        /// zero-initialized before the property setters run, as a struct constructor requires.
        /// </summary>
        public Thickness(double uniformLength) :this()
        {
            
            Bottom = uniformLength;
            Left = uniformLength;
            Right = uniformLength;
            Top = uniformLength;
        }
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
        public double Bottom { get; set; }
        public double Left { get;  set; }
        public double Right { get;  set; }
        public double Top { get;  set; }

        public static bool operator ==(Thickness a, Thickness b)
        {
            // The doubles are compared exactly, so a side holding NaN never compares equal, even
            // to itself.
            return a.Bottom == b.Bottom && a.Left == b.Left && a.Top == b.Top && a.Right == b.Right;
        }

        public static bool operator !=(Thickness a, Thickness b)
        {
            return !(a.Bottom == b.Bottom && a.Left == b.Left && a.Top == b.Top && a.Right == b.Right);
        }
    }
}
