using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>A theme: its named colors and gradients, the brushes of the controls, and the fonts.</summary>
    [DataContract]
    public class ThemeData
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public ThemeColor[] Colors { get; set; } = new ThemeColor[0];
        [DataMember] public ThemeBrush[] Brushes { get; set; } = new ThemeBrush[0];
        [DataMember] public ThemeFont[] Fonts { get; set; } = new ThemeFont[0];
        [DataMember] public ThemeGradient[] Gradients { get; set; } = new ThemeGradient[0];
    }
}
