/*
 * Holds a separate radius for each of the four corners as settable doubles, with a constructor
 * that gives all four the same value.
 */
using System.Windows;

namespace System.Windows
{
    public struct CornerRadius
    {
        /// <summary>
        /// Chaining to this() assigns every auto-property before the body runs its setters, which a
        /// struct constructor needs before it can use this.
        /// </summary>
        public CornerRadius(double uniformValue)
            : this()
        {
            this.BottomLeft = uniformValue;
            this.BottomRight = uniformValue;
            this.TopLeft = uniformValue;
            this.TopRight = uniformValue;
        }

        public double BottomLeft { get; set; }
        public double BottomRight { get; set; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }

    }
}
