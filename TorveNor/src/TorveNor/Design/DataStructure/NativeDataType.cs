using TorveNor.Data.ORMapper;

namespace TorveNor.Design.DataStructure
{
    /// <summary>A .NET type registered as a data type of the platform, by its full name.</summary>
    [ORMEntity("native_data_type")]
    public class NativeDataType : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string TypeName { get; set; }

        /// <summary>True when the type is a [DataContract] (its data crosses the services as itself).</summary>
        [ORMField]
        public bool IsDataContract { get; set; }
    }
}
