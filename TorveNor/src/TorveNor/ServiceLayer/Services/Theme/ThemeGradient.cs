/*
 * Serializable theme gradient with string points and color, plus its stops.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    [DataContract]
    public class ThemeGradient
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public ThemeGradientType GradientType { get; set; }
        [DataMember] public string StartPoint { get; set; }
        [DataMember] public string EndPoint { get; set; }
        [DataMember] public string Color { get; set; }
        /// <summary>The gradient's stops.</summary>
        [DataMember] public ThemeGradientBreak[] Gradients { get; set; } = new ThemeGradientBreak[0];
    }
}
