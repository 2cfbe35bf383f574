using System;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Stores a value the way keys are stored: as its invariant text in a key column.
    /// </summary>
    public class KeyFieldConverter : IFieldConverter
    {
        public string DatabaseType => "varchar(450)";

        public object ToDatabaseValue(object value)
        {
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
