using System;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>A named piece of flow data a step takes or gives: its type, whether it is a list, may be null, is hidden from mapping.</summary>
    [Writable]
    public class DataDescription
    {
        private DataDescription() { }

        public DataDescription(Type type, string name, bool isList = false, bool canBeNull = false, bool isHidden = false)
            : this(new DecisionsNativeType(type), name, isList, canBeNull, isHidden) { }

        public DataDescription(DecisionsType type, string name, bool isList = false, bool canBeNull = false, bool isHidden = false)
        {
            Type = type;
            Name = name;
            IsList = isList;
            CanBeNull = canBeNull;
            IsHidden = isHidden;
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
        public bool IsHidden { get; set; }
        public string DisplayName { get; set; }
        public int SortIndex { get; set; }
        public bool IsHiddenForMerge { get; set; }
        /// <summary>Whether the description stands for a field of its type's values (as those <see cref="TorveNor.Utilities.Data.DataUtilities"/> gives).</summary>
        public bool UseField { get; set; }
        public bool HasReadableSubElements { get; set; }
        public bool HasWritableSubElements { get; set; }

        public override string ToString()
        {
            return Name + " (" + (Type == null ? "?" : Type.Name) + (IsList ? "[]" : "") + ")";
        }
    }
}
