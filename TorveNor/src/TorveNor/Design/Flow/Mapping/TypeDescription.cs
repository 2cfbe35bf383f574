namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A data description and the data descriptions of its type's members.</summary>
    public class TypeDescription
    {
        public bool IsComplexType { get; set; }
        public DataDescription ParentNode { get; set; }
        public DataDescription[] ChildNodes { get; set; }
        /// <summary>The value the input takes when the caller gives none; null when it has none.</summary>
        public TorveNor.ServiceLayer.Services.ContextData.DataPair DefaultValue { get; set; }
    }
}
