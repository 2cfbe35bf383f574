using System;
using System.Text;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Marks a class as stored by the ORM. Its table is the given name, else the class name in
    /// lower case with underscores between words (ModuleResource: module_resource).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ORMEntityAttribute : Attribute
    {
        public ORMEntityAttribute() { }

        public ORMEntityAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; set; }

        public static string GetTableName(Type type)
        {
            object[] attributes = type.GetCustomAttributes(typeof(ORMEntityAttribute), true);
            string name = attributes.Length > 0 ? ((ORMEntityAttribute)attributes[0]).TableName : null;
            return String.IsNullOrEmpty(name) ? ToDatabaseName(type.Name) : name;
        }

        /// <summary>
        /// "DBSettingsId" gives "db_settings_id", "_moduleName" gives "module_name".
        /// </summary>
        internal static string ToDatabaseName(string name)
        {
            name = name.TrimStart('_');
            int tick = name.IndexOf('`');
            if (tick > 0) name = name.Substring(0, tick);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (Char.IsUpper(c) && i > 0 && name[i - 1] != '_'
                    && (Char.IsLower(name[i - 1]) || Char.IsDigit(name[i - 1]) || (i + 1 < name.Length && Char.IsLower(name[i + 1]))))
                    sb.Append('_');
                sb.Append(Char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }
    }
}
