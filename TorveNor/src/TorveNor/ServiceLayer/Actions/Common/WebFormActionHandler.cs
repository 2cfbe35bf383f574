using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>
    /// Runs an action by opening the web form at Url.
    /// </summary>
    [DataContract]
    public class WebFormActionHandler
    {
        [DataMember]
        public string Url { get; set; }
    }
}
