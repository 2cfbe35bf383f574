using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>Runs an action in the web portal with the view named HandlerName (~/Views/Action/&lt;HandlerName&gt;.cshtml).</summary>
    [DataContract]
    public class MvcActionHandler
    {
        [DataMember]
        public string HandlerName { get; set; }
    }
}
