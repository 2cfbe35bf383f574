/*
 * Serializable font settings of a theme, keyed by Name. The KnownType entry lets a ThemeLabel
 * travel where a ThemeFont is declared.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    [DataContract]
    [KnownType(typeof(ThemeLabel))]
    public class ThemeFont
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string FontName { get; set; }
        [DataMember] public int Size { get; set; }
        [DataMember] public bool Bold { get; set; }
        [DataMember] public bool Italic { get; set; }
        [DataMember] public string Stretch { get; set; }
    }
}
