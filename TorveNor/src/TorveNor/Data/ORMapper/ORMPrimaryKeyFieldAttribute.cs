using System;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Marks the member holding the entity's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class ORMPrimaryKeyFieldAttribute : ORMFieldAttribute
    {
        public ORMPrimaryKeyFieldAttribute() { }

        public ORMPrimaryKeyFieldAttribute(string fieldName) : base(fieldName) { }

        /// <summary>
        /// The key of <paramref name="entity"/> as text; null when its type has no key member or the
        /// key is empty, unless <paramref name="throwIfMissing"/> asks for an exception then.
        /// </summary>
        public static string GetKeyOnObject(object entity, bool throwIfMissing)
        {
            ORMTypeInfo info = entity == null ? null : ORMTypeInfo.Get(entity.GetType(), false);
            object key = info?.Key?.GetValue(entity);
            if (key == null || key as string == "")
            {
                if (throwIfMissing)
                    throw new ArgumentException("object has no primary key value: " + (entity == null ? "null" : entity.GetType().FullName));
                return null;
            }
            return Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
