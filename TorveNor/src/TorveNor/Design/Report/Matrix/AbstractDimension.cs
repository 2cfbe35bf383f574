using System.Runtime.Serialization;

namespace TorveNor.Design.Report.Matrix
{
    /// <summary>A kind of matrix heading that can be built on a field (DimensionTypeName: its name in the add wizard).</summary>
    [DataContract]
    [KnownType(typeof(SelectDimension))]
    public abstract class AbstractDimension
    {
        public abstract string DimensionTypeName { get; }
    }
}
