using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>A theme's login screen stylesheet for mobile devices, with its background gradient's colors.</summary>
    [DataContract]
    public class ThemeCss
    {
        [DataMember] public string Css { get; set; }
        [DataMember] public string StartColor { get; set; }
        [DataMember] public string StopColor { get; set; }
    }
}
