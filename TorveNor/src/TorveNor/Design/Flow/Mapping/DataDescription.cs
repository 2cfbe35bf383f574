using System;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A named piece of flow data a step takes or gives: its type, whether it is a list, may be null, may be left out.</summary>
    [Writable]
    public class DataDescription
    {
        private DataDescription() { }

        public DataDescription(Type type, string name) : this(new DecisionsNativeType(type), name, false, false, false) { }

        public DataDescription(Type type, string name, bool isList, bool canBeNull, bool isOptional) : this(new DecisionsNativeType(type), name, isList, canBeNull, isOptional) { }

        public DataDescription(DecisionsType type, string name) : this(type, name, false, false, false) { }

        public DataDescription(DecisionsType type, string name, bool isList, bool canBeNull) : this(type, name, isList, canBeNull, false) { }

        public DataDescription(DecisionsType type, string name, bool isList, bool canBeNull, bool isOptional)
        {
            Type = type;
            Name = name;
            IsList = isList;
            CanBeNull = canBeNull;
            IsOptional = isOptional;
        }

        [WritableValue]
        public DecisionsType Type { get; set; }
        [WritableValue]
        public string Name { get; set; }
        [WritableValue]
        public bool IsList { get; set; }
        [WritableValue]
        public bool CanBeNull { get; set; }
        [WritableValue]
        public bool IsOptional { get; set; }
        public bool HasReadableSubElements { get; set; }
        public bool HasWritableSubElements { get; set; }

        public override string ToString()
        {
            return Name + " (" + (Type == null ? "?" : Type.Name) + (IsList ? "[]" : "") + ")";
        }
    }
}
