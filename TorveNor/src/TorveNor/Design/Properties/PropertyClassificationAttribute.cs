using System;

namespace TorveNor.Design.Properties
{
    /// <summary>The property grid's category of a member.</summary>
    public class PropertyClassificationAttribute : Attribute
    {
        public PropertyClassificationAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; private set; }
    }
}
