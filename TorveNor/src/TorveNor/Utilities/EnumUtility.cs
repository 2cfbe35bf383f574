using System;

namespace TorveNor.Utilities
{
    /// <summary>Enum values from their names.</summary>
    public static class EnumUtility
    {
        /// <summary>The value of <typeparamref name="T"/> named <paramref name="name"/> (case ignored).</summary>
        public static T GetValue<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
