/*
 * Serializable label settings of a theme: the inherited font members plus size, visibility,
 * opacity, colors and text layout.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>A font that also lays out its text block.</summary>
    [DataContract]
    public class ThemeLabel : ThemeFont
    {
        /// <summary>
        /// Width, Height, Opacity and LineHeight are doubles, and no range is enforced on them
        /// here.
        /// </summary>
        [DataMember] public double Width { get; set; }
        [DataMember] public double Height { get; set; }
        /// <summary>
        /// Visibility, Cursor and the alignment, wrapping and trimming settings are carried as
        /// plain strings, so no check against allowed values is made here.
        /// </summary>
        [DataMember] public string Visibility { get; set; }
        [DataMember] public double Opacity { get; set; }
        [DataMember] public string Cursor { get; set; }
        [DataMember] public string Foreground { get; set; }
        [DataMember] public double LineHeight { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public bool Underlined { get; set; }
        [DataMember] public string TextWrapping { get; set; }
        [DataMember] public string TextAlignment { get; set; }
        [DataMember] public string TextTrimming { get; set; }
        [DataMember] public string VerticalAlignment { get; set; }
        [DataMember] public string HorizontalAlignment { get; set; }
    }
}
