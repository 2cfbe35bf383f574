using Welnotec.Designers.Forms.Containers.Internals;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// One row, column or stack child being sized: its sizing type, desired, minimum and maximum
    /// size (NaN = no bound) and the final size the layout calculation gives it.
    /// </summary>
    public class LayoutElement
    {
        private readonly object source;

        public LayoutElement(object source, string id, LayoutElementType type, double desiredSize, double minSize, double maxSize, int index)
        {
            this.source = source;
            Id = id;
            Type = type;
            DesiredSize = desiredSize;
            MinSize = minSize;
            MaxSize = maxSize;
            Index = index;
        }

        public string Id { get; private set; }
        public LayoutElementType Type { get; private set; }
        public double DesiredSize { get; set; }
        public double MinSize { get; private set; }
        public double MaxSize { get; private set; }
        public int Index { get; private set; }
        public double FinalSize { get; set; }

        /// <summary>The stack child this element sizes, or null for a grid row or column.</summary>
        public SilverStackChildInfo StackChild
        {
            get { return source as SilverStackChildInfo; }
        }
    }
}
