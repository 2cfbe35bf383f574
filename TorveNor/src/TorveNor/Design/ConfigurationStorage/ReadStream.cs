/*
 * Wraps the name-to-value table that the Reader builds for one object, and converts values on
 * request with ObjectGraphSerializer.ConvertValue.
 */
using System;
using System.Collections.Generic;

namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>The named values read for an object; a missing name reads as the default given (or the type's default).</summary>
    public class ReadStream
    {
        private readonly Dictionary<string, object> values;

        internal ReadStream(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public bool ContainsValue(string name)
        {
            return name != null && values.ContainsKey(name);
        }

        public T GetValue<T>(string name)
        {
            return GetValue(name, default(T));
        }

        public T GetValue<T>(string name, T defaultValue)
        {
            // If the converted value is still not a T, the cast throws InvalidCastException.
            return ContainsValue(name) ? (T)ObjectGraphSerializer.ConvertValue(values[name], typeof(T)) : defaultValue;
        }

        public object GetValue(string name, Type type)
        {
            if (ContainsValue(name)) return ObjectGraphSerializer.ConvertValue(values[name], type);
            // A missing name gives null, or the default of a value type, e.g. 0 for int.
            return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
