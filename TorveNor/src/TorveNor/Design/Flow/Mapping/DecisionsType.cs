using System;
using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>The type of a piece of flow data: a .NET type (<see cref="DecisionsNativeType"/>) or a user-defined structure (<see cref="DecisionsDefinedType"/>). Two are equal when they name the same type.</summary>
    [DataContract]
    [KnownType(typeof(DecisionsNativeType))]
    [KnownType(typeof(DecisionsDefinedType))]
    public abstract class DecisionsType : IEquatable<DecisionsType>
    {
        public abstract string Name { get; }

        /// <summary>The key that identifies the type: the full type name or the definition id.</summary>
        protected abstract string Key { get; }

        /// <summary>The full type name, or the definition id of a defined type.</summary>
        public string GetTypeName()
        {
            return Key;
        }

        /// <summary>The full type name (as the key names it), e.g. for an API caller's "__type".</summary>
        public string Descriptor { get { return Key; } }

        /// <summary>The .NET type the data is held in, or null when it is not loaded.</summary>
        public abstract Type GetNativeType();

        /// <summary>A .NET type as a native Decisions type; null stays null.</summary>
        public static explicit operator DecisionsType(Type type)
        {
            return type == null ? null : new DecisionsNativeType(type);
        }

        public bool Equals(DecisionsType other)
        {
            return !ReferenceEquals(other, null) && other.GetType() == GetType() && string.Equals(other.Key, Key);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DecisionsType);
        }

        public override int GetHashCode()
        {
            return (Key ?? "").GetHashCode();
        }

        public static bool operator ==(DecisionsType a, DecisionsType b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(DecisionsType a, DecisionsType b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
