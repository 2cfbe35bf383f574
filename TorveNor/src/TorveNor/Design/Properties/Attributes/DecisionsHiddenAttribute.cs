using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Hides a member (or method) from the platform's designers and listings when <see cref="Hidden"/>.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class DecisionsHiddenAttribute : Attribute
    {
        public DecisionsHiddenAttribute(bool hidden)
        {
            Hidden = hidden;
        }

        public bool Hidden { get; private set; }
    }
}
