namespace TorveNor.Design.Page.Layouts
{
    /// <summary>A length in a print layout: a value and its unit.</summary>
    public class ExportDimension
    {
        public ExportDimension() { }

        public ExportDimension(ExportDimensionType type, double value)
        {
            Type = type;
            Value = value;
        }

        public ExportDimensionType Type { get; set; }
        public double Value { get; set; }

        public static ExportDimension FromPixels(int pixels)
        {
            return new ExportDimension(ExportDimensionType.Pixels, pixels);
        }
    }
}
