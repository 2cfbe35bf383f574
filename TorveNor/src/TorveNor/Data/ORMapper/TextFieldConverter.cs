using System;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Stores a value as text of unlimited length.
    /// </summary>
    public class TextFieldConverter : IFieldConverter
    {
        public string DatabaseType => "text";

        public object ToDatabaseValue(object value)
        {
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
