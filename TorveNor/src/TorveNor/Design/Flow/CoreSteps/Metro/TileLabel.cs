/*
 * A serializable tile label, holding its text, its font settings and where it sits on the tile as
 * set by TileVerticalAlign and TileHorizontalAlign.
 */
using System.Runtime.Serialization;
using Decisions.Silverlight.UI.Utilities;

namespace TorveNor.Design.Flow.CoreSteps.Metro
{
    /// <summary>Tile details that show a text label.</summary>
    [DataContract]
    public class TileLabel
    {
        [DataMember] public string Text { get; set; }
        /// <summary>
        /// Nullable, so a label can leave its size unset.
        /// </summary>
        [DataMember] public double? FontSize { get; set; }
        [DataMember] public string FontFamily { get; set; }
        [DataMember] public DesignerColor FontColor { get; set; }
        [DataMember] public TileVerticalAlign VerticalAlign { get; set; }
        [DataMember] public TileHorizontalAlign HorizontalAlign { get; set; }
    }
}
