/*
 * Turns a defined type or enum reference into metadata for the dynamic type system. A type is
 * looked up first as a data structure definition for the current user. If none is found, it is
 * looked up as a native type by full name. An unknown type yields null, and an unknown enum yields
 * an empty array.
 */
using System;
using TorveNor.Design.DataStructure;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities;
using TorveNor.Utilities.Data;
using ZalvoVia.Security;


namespace ZalvoVia.Mvc.Host.Helpers
{
    public class DefinedTypeMetadataResolver : IDynamicTypeResolver
    {
        public DefinedTypeMetadata Resolve(DecisionsDefinedType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (String.IsNullOrEmpty(type.DefinitionId))
            {
                throw new ArgumentException("type.DefinitionId cannot be null nor empty", "type");
            }


            // A defined data structure takes precedence, so a definition id that also names a
            // native type resolves to the defined structure.
            DefinedTypeInfo definedTypeInfo = ServiceHolder.DataStructureService.GetDefinedDataStructureInfo(ContextHolder.GetCurrentUserContext(), type.DefinitionId);
            if (definedTypeInfo != null)
            {
                return new DefinedTypeMetadata
                {
                    BaseClasses = definedTypeInfo.BaseClasses,
                    Properties = definedTypeInfo.Properties
                };
            }

            // For a native type, the properties are the readable and writable sub-elements
            // described for that type, and no base classes are reported.
            Type nativeType = TypeUtilities.FindTypeByFullName(type.DefinitionId, true);
            if (nativeType != null)
            {
                return new DefinedTypeMetadata
                {
                    BaseClasses = new string[0],
                    Properties = DataUtilities.GetDataDescriptions(new DataDescription(new DecisionsNativeType(nativeType), "dummy") { HasReadableSubElements = true, HasWritableSubElements = true }, DataDescriptionType.Readable | DataDescriptionType.Writable)
                };
            }

            return null;
        }

        /// <summary>
        /// Unlike the other overload, this one does not check its argument, and a null result from
        /// the service is turned into an empty array.
        /// </summary>
        public string[] Resolve(DecisionsEnumType enumType)
        {
            //If no enum values are returned we assume that the type was not found
            return ServiceHolder.DataStructureService.GetEnumValuesByName(ContextHolder.GetCurrentUserContext(), enumType.DefinitionId) ?? new string[0];
        }
    }
}
