/*
 * One stop of a theme gradient: an offset with its color string.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    [DataContract]
    public class ThemeGradientBreak
    {
        [DataMember] public double Offset { get; set; }
        [DataMember] public string Color { get; set; }
    }
}
