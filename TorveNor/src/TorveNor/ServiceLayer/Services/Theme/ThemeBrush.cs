using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>The brush of a control's property ("Category.Control.Property"): a named color or a named gradient.</summary>
    [DataContract]
    public class ThemeBrush
    {
        [DataMember] public string Category { get; set; }
        [DataMember] public string Control { get; set; }
        [DataMember] public string Property { get; set; }
        [DataMember] public string Color { get; set; }
        [DataMember] public string Gradient { get; set; }
    }
}
