using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>
    /// A stored element of the configuration (a flow, a form, a registered component...): its name, folder, class and
    /// its definition, written by the <see cref="TorveNor.Design.ConfigurationStorage.ObjectGraphSerializer"/>.
    /// </summary>
    [ORMEntity]
    public class ElementRegistration : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string ComponentRegistrationId { get; set; }

        [ORMField]
        public string EntityName { get; set; }

        [ORMField]
        private byte[] componentRegistrationData;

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
