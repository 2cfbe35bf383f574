using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Design.Flow.Mapping;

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

        /// <summary>The folder the element is kept in.</summary>
        [ORMField]
        [DataMember]
        public string EntityFolderID { get; set; }

        [ORMField]
        [DataMember]
        private byte[] outcomeData;

        /// <summary>The outcome paths of the element (a form's) with the data each gives.</summary>
        public OutcomeScenarioData[] OutcomeData
        {
            get { return outcomeData == null ? null : (OutcomeScenarioData[])ObjectGraphSerializer.Deserialize(outcomeData, ReferenceUpdatePolicy.NeverUpdate); }
            set { outcomeData = value == null ? null : ObjectGraphSerializer.Serialize(value); }
        }

        /// <summary>The element's pictures as the designer saved them (none when it saved none).</summary>
        [ORMField]
        [DataMember]
        public byte[] Thumbnail { get; set; }

        [ORMField]
        [DataMember]
        public byte[] PreviewImage { get; set; }

        [ORMField]
        public string ClassName { get; set; }

        [ORMField]
        [DataMember]
        public ElementType[] ElementAttribute { get; set; }

        /// <summary>Whether a service is generated for the element, its name and main method, and whether REST calls may run it.</summary>
        [ORMField]
        [DataMember]
        public bool ShouldGenerateService { get; set; }

        [ORMField]
        [DataMember]
        public string GeneratedServiceName { get; set; }

        [ORMField]
        [DataMember]
        public string GeneratedServiceMethod { get; set; }

        [ORMField]
        [DataMember]
        public bool AllowRESTAPICalls { get; set; }

        /// <summary>The full name of the element's behavior class (e.g. a flow's post-to-flow behavior).</summary>
        [ORMField]
        [DataMember]
        public string BehaviorType { get; set; }

        [ORMField]
        [DataMember]
        private byte[] inputData;

        /// <summary>The inputs the element takes.</summary>
        public DataDescription[] InputData
        {
            get { return inputData == null ? null : (DataDescription[])ObjectGraphSerializer.Deserialize(inputData, ReferenceUpdatePolicy.NeverUpdate); }
            set { inputData = value == null ? null : ObjectGraphSerializer.Serialize(value); }
        }

        /// <summary>Whether ElementAttribute names a flow / a rule (set at each store, for queries).</summary>
        [ORMField]
        public bool IsFlow { get; set; }

        [ORMField]
        public bool IsRule { get; set; }

        [ORMField]
        [DataMember]
        public System.DateTime CreatedOnDate { get; set; }

        [ORMField]
        [DataMember]
        public System.DateTime ModifiedDate { get; set; }

        /// <summary>Stamps the dates: created at the first store, modified at each.</summary>
        public override void BeforeSave()
        {
            base.BeforeSave();
            IsFlow = ElementAttribute != null && System.Array.IndexOf(ElementAttribute, ElementType.Flow) >= 0;
            IsRule = ElementAttribute != null && System.Array.IndexOf(ElementAttribute, ElementType.Rule) >= 0;
            ModifiedDate = System.DateTime.Now;
            if (CreatedOnDate == default(System.DateTime)) CreatedOnDate = ModifiedDate;
        }
    }
}
