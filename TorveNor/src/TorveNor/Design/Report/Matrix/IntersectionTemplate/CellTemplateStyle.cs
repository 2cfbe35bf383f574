/*
 * A data-contract description of how a table template cell, or an item in it, looks. It holds four
 * margins, border and background colors each paired with a Has flag, text attributes, horizontal
 * and vertical alignment, and text sizing and wrapping. Width, Height and TextMaxChars are
 * nullable so that an unset value can be told apart from zero.
 */
using System.Runtime.Serialization;
using Decisions.Silverlight.UI.Utilities;

namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>How a table template's cell or cell item looks; null sizes and colors are unset.</summary>
    [DataContract]
    public class CellTemplateStyle
    {
        [DataMember] public double MarginLeft { get; set; }
        [DataMember] public double MarginTop { get; set; }
        [DataMember] public double MarginRight { get; set; }
        [DataMember] public double MarginBottom { get; set; }
        [DataMember] public bool HasBorder { get; set; }
        [DataMember] public DesignerColor Border { get; set; }
        [DataMember] public bool HasBackground { get; set; }
        [DataMember] public DesignerColor Background { get; set; }
        [DataMember] public LabelAttributes TextAttributes { get; set; }
        [DataMember] public TemplateHorizontalAlignment HorizontalAlignment { get; set; }
        [DataMember] public TemplateVerticalAlignment VerticalAlignment { get; set; }
        [DataMember] public double? Width { get; set; }
        [DataMember] public double? Height { get; set; }
        [DataMember] public int? TextMaxChars { get; set; }
        [DataMember] public TextWrapping TextWrapping { get; set; }
    }
}
