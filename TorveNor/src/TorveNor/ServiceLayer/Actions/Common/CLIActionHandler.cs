using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>
    /// Runs an action in the CLI host through the class named ClassName.
    /// </summary>
    [DataContract]
    public class CLIActionHandler
    {
        [DataMember]
        public string ClassName { get; set; }
    }
}
