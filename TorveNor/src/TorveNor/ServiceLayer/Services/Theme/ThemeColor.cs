using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    [DataContract]
    public class ThemeColor
    {
        [DataMember] public string Name { get; set; }
        /// <summary>The color as "#AARRGGBB", "#RRGGBB" or a color name.</summary>
        [DataMember] public string Color { get; set; }
    }
}
