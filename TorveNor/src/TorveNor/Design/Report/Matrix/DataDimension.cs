using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
    /// <summary>
    /// One row or column heading of a matrix (or of a report's groups): Name is the field value at
    /// its depth ("Total" on the Closure heading of all rows); nested headings point at their parent and list their children.
    /// </summary>
    [DataContract(IsReference = true)]
    public class DataDimension
    {
        [DataMember] public string DimensionId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public DataDimensionType DimensionType { get; set; }
        [DataMember] public DataDimension Parent { get; set; }
        [DataMember] public DataDimension[] Children { get; set; }

        public string Id
        {
            get { return DimensionId; }
        }
    }
}
