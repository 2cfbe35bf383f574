using System;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Places a member in the property grid: its label (<see cref="Name"/>), its position among the
    /// members of its category (<see cref="Order"/>) and the category path (<see cref="Categories"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class PropertyClassificationAttribute : Attribute
    {
        public PropertyClassificationAttribute(int order, string name, params string[] categories)
        {
            Order = order;
            Name = name;
            Categories = categories ?? new string[0];
        }

        public PropertyClassificationAttribute(string[] categories, string name, int pos) : this(pos, name, categories) { }

        public PropertyClassificationAttribute(string[] categories, int order) : this(order, null, categories) { }

        public PropertyClassificationAttribute(string name) : this(0, name) { }

        public int Order { get; private set; }
        public string Name { get; private set; }
        public string[] Categories { get; private set; }
    }
}
