/*
 * Base for named entities kept through the ORM. ExtensionData is stored as serialized text in the
 * extension_data column. The getter deserializes that text once into a cached object. BeforeSave
 * serializes the current object back, so a change to ExtensionData reaches storage only through a
 * save.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A named stored entity. Its <see cref="ExtensionData"/> (any object a module hangs on it) is stored with it,
    /// written by the <see cref="ObjectGraphSerializer"/>.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public abstract class AbstractEntity : BaseORMEntity
    {
        [DataMember]
        [ORMField]
        public string EntityName { get; set; }

        [DataMember]
        [ORMField(typeof(TextFieldConverter))]
        public string EntityDescription { get; set; }

        /// <summary>
        /// This field has no DataMember, so only the ORM reads and writes this text.
        /// </summary>
        [ORMField("extension_data", typeof(TextFieldConverter))]
        private string extensionDataText;

        private object extensionData;

        public object ExtensionData
        {
            get
            {
                // A null result leaves the cache empty, so the next read deserializes again.
                if (extensionData == null && !string.IsNullOrEmpty(extensionDataText))
                    extensionData = ObjectGraphSerializer.Deserialize(System.Text.Encoding.UTF8.GetBytes(extensionDataText), Design.ConfigurationStorage.DataGraph.ReferenceUpdatePolicy.NeverUpdate);
                return extensionData;
            }
            set { extensionData = value; }
        }

        public T GetExtensionData<T>() where T : class
        {
            return ExtensionData as T;
        }

        public virtual string GetEntityShortName()
        {
            return EntityName;
        }

        public override void BeforeSave()
        {
            base.BeforeSave();
            // Setting ExtensionData to null clears the stored column on the next save.
            extensionDataText = ExtensionData == null ? null : System.Text.Encoding.UTF8.GetString(ObjectGraphSerializer.Serialize(ExtensionData));
        }
    }
}
