namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A data description and the data descriptions of its type's members.</summary>
    public class TypeDescription
    {
        public bool IsComplexType { get; set; }
        public DataDescription ParentNode { get; set; }
        public DataDescription[] ChildNodes { get; set; }
    }
}
