using System;
using System.Linq;
using System.Runtime.Serialization;
using TorveNor.Data.DataTypes;

namespace TorveNor.ServiceLayer.Services.ContextData
{
    /// <summary>A named value of flow or form data, as services take and give it.</summary>
    [DataContract]
    [KnownType("GetKnownTypes")]
    public class DataPair
    {
        public DataPair() { }

        public DataPair(string name, object outputValue)
        {
            Name = name;
            OutputValue = outputValue;
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public object OutputValue { get; set; }

        public object Value
        {
            get { return OutputValue; }
            set { OutputValue = value; }
        }

        /// <summary>When set, the value is not sent: the server takes the initial value of this name itself.</summary>
        [DataMember]
        public string InitialValueName { get; set; }

        /// <summary>The types a value may have besides the ones every data contract knows, and the instance's dynamic known types (unless switched off).</summary>
        public static Type[] GetKnownTypes()
        {
            return new[]
            {
                typeof(FileData), typeof(FileData[]), typeof(DataPair), typeof(DataPair[]), typeof(string[]), typeof(int[]), typeof(long[]),
                typeof(bool[]), typeof(double[]), typeof(decimal[]), typeof(DateTime[]), typeof(Guid[]), typeof(object[]),
                typeof(Approvals.ApprovalData), // a level of an approval chain, opened for editing in its advanced dialog
                typeof(Portal.PortalSettings), // the client event "PortalSettings.Save"
                typeof(Approvals.HowManyApprovers), typeof(Approvals.ApproverInfo[]), // and its values
                // the values the portal's contact editors edit
                typeof(Organization.Address), typeof(Organization.Phone), typeof(Organization.EmailAddress), typeof(Organization.InstantMessengerAddress),
                typeof(Organization.OtherContact),
                typeof(FileReference.FileReference), typeof(FileReference.FileReference[]) // a form's files, which its download components offer
            }.Concat(DataPairKnownTypes.DisableDynamicKnownTypes ? new Type[0] : DynamicKnownTypes.GetInstance().Types).ToArray();
        }

        public override string ToString()
        {
            return Name + "=" + OutputValue;
        }
    }
}
