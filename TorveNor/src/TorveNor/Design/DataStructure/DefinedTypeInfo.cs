using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.DataStructure
{
    /// <summary>A defined data structure: the names of its base classes and its properties.</summary>
    public class DefinedTypeInfo
    {
        public string[] BaseClasses { get; set; }
        public DataDescription[] Properties { get; set; }
    }
}
