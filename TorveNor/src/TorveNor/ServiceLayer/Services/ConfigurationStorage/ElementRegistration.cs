using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>
    /// A designed element (flow, rule, report, page...) as stored: its name, where its history lies and its definition,
    /// written by the <see cref="TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer"/>.
    /// </summary>
    [ORMEntity]
    [DataContract]
    public class ElementRegistration : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember]
        public string ComponentRegistrationId { get; set; }

        [ORMField]
        [DataMember]
        public string EntityName { get; set; }

        [ORMField]
        [DataMember]
        public ElementType ElementType { get; set; }

        [ORMField]
        [DataMember]
        public string HistoryFolderID { get; set; }

        [ORMField]
        private byte[] componentRegistrationData;

        public string Id { get { return ComponentRegistrationId; } set { ComponentRegistrationId = value; } }

        public string Name { get { return EntityName; } set { EntityName = value; } }

        public bool HasConfiguratonData
        {
            get { return componentRegistrationData != null && componentRegistrationData.Length > 0; }
        }

        public byte[] GetData(bool noCache)
        {
            return componentRegistrationData;
        }

        public void SetData(byte[] data)
        {
            componentRegistrationData = data;
        }

        [ORMField]
        public string EntityFolderID { get; set; }

        [ORMField]
        public string ClassName { get; set; }

        [ORMField]
        public ElementType[] ElementAttribute { get; set; }
    }
}
