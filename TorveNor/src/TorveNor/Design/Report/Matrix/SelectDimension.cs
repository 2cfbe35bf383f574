using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
    /// <summary>Headings of a field's values, one a value (the matrix's DataDimensionType.Select).</summary>
    [DataContract]
    public class SelectDimension : AbstractDimension
    {
        public override string DimensionTypeName
        {
            get { return "Select"; }
        }
    }
}
