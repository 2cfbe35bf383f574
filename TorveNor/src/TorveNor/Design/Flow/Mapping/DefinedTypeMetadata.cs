namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>What a defined type is made of: the names of its base classes and its properties.</summary>
    public class DefinedTypeMetadata
    {
        public string[] BaseClasses { get; set; }
        public DataDescription[] Properties { get; set; }
    }
}
