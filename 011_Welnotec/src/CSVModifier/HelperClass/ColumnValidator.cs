/*
 * Holds one CSV column's validation rule: column number, whether empty cells are allowed, a
 * default for empty cells and the expected type. The properties sit in a "Validation" group
 * ordered 0 to 3, with Column first. The static helpers read no instance state, so a caller passes
 * a rule's values in and combines the null check, default test and type check itself.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;

namespace CSVModifier.HelperClass
{
    public class ColumnValidator
    {
        bool nullsAllowed;

        /// <summary>
        /// Example: Column 3, NullsAllowed false, TypeExpected Integer and default "0" give "3 -
        /// Not Null, Integer, 0". The default part is left off when it is null or whitespace.
        /// </summary>
        public override string ToString()
        {
            return Column.ToString() + " - " + (NullsAllowed ? string.Empty : "Not ") + "Null, " + TypeExpected + (string.IsNullOrWhiteSpace(DefaultValueIfNull) ? "" : ", " + DefaultValueIfNull);
        }

        [PropertyClassification(1, "Nulls Allowed", new string[] { "Validation" })]
        public bool NullsAllowed
        {
            get
            {
                return nullsAllowed;
            }
            set
            {
                nullsAllowed = value;
            }
        }

        [PropertyClassification(2, "Default Value", new string[] { "Validation" })]
        public string DefaultValueIfNull { get; set; }

        [PropertyClassification(3, "Expected Type", new string[] { "Validation" })]
        public ValidationType TypeExpected { get; set; }

        [PropertyClassification(0, "Column Number", new string[] { "Validation" })]
        public int Column { get; set; }

        /// <summary>
        /// String accepts any value. The other types use the default TryParse overloads, which
        /// parse float and DateTime with the current culture. Any enum value not listed returns
        /// false.
        /// </summary>
        public static bool IsConvertible(ValidationType typeExpected, string value)
        {
            switch (typeExpected)
            {
                case ValidationType.String:
                    return true;
                case ValidationType.Boolean:
                    bool bVal;
                    return bool.TryParse(value, out bVal);
                case ValidationType.Float:
                    float fVal;
                    return float.TryParse(value, out fVal);
                case ValidationType.Integer:
                    int iVal;
                    return int.TryParse(value, out iVal);
                case ValidationType.DateTime:
                    DateTime dateVal;
                    return DateTime.TryParse(value, out dateVal);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fails only when nulls are explicitly disallowed and the value is exactly the empty
        /// string. A null value, whitespace or a null flag all pass.
        /// </summary>
        public static bool PassesNullChecks(bool? nullsAllowed, string value)
        {
            if ((nullsAllowed == false) && nullsAllowed != null && value == string.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// True when the value is empty and the default differs from the empty string, so a null
        /// default also yields true.
        /// </summary>
        public static bool RequiresValueForNull(string defaultValue, string value)
        {
            if (value == string.Empty && defaultValue != string.Empty)
                return true;
            return false;
        }
    }
}
