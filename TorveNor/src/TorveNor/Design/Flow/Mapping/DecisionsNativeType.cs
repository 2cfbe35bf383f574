/*
 * Flow data type backed by a .NET type. Only the type's full name and its short assembly-qualified
 * name are serialized. The Type itself sits in a non-serialized field; after deserialization
 * ToNativeType looks it up again on first use and caches it.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>Flow data held in a .NET type, known by its full name.</summary>
    [Writable]
    [DataContract]
    public class DecisionsNativeType : DecisionsType
    {
        [NonSerialized]
        private Type type;

        private DecisionsNativeType() { }

        /// <summary>
        /// type must not be null, since its FullName is read at once; the explicit operator is the
        /// null-tolerant way in.
        /// </summary>
        public DecisionsNativeType(Type type)
        {
            this.type = type;
            FullName = type.FullName;
            // For System.String on the .NET Framework this gives "System.String, mscorlib".
            SilverlightAssemblyQualifiedName = type.FullName + ", " + type.Assembly.GetName().Name;
        }

        [WritableValue]
        [DataMember]
        public string FullName { get; private set; }

        /// <summary>The full name and assembly name (no version), as the browser client loads the type.</summary>
        [WritableValue]
        [DataMember]
        public string SilverlightAssemblyQualifiedName { get; private set; }

        public override string Name
        {
            // A nested type keeps its '+', so "A.B+C" gives "B+C".
            get { return FullName == null ? null : FullName.Substring(FullName.LastIndexOf('.') + 1); }
        }

        protected override string Key
        {
            get { return FullName; }
        }

        public static explicit operator DecisionsNativeType(Type type)
        {
            return type == null ? null : new DecisionsNativeType(type);
        }

        public Type ToNativeType()
        {
            // Prefers the assembly-qualified name and falls back to FullName when that is null.
            return type ?? (type = TypeUtilities.FindTypeByFullName(SilverlightAssemblyQualifiedName ?? FullName));
        }

        public override Type GetNativeType()
        {
            return ToNativeType();
        }
    }
}
