/*
 * A serializable key combination: a key name, with flags for whether Shift, Control and Alt must
 * be held with it.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>A keyboard shortcut (the portal's lock key).</summary>
    [DataContract]
    public class ShortcutInfo
    {
        [DataMember] public string KeyName { get; set; }
        [DataMember] public bool Shift { get; set; }
        [DataMember] public bool Control { get; set; }
        [DataMember] public bool Alt { get; set; }
    }
}
