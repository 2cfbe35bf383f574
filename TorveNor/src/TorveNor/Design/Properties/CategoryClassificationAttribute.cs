using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Orders a category of the property grid (<see cref="Categories"/> is its path) among the others of a class.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public class CategoryClassificationAttribute : Attribute
    {
        public CategoryClassificationAttribute(int order, params string[] categories)
        {
            Order = order;
            Categories = categories ?? new string[0];
        }

        public int Order { get; private set; }
        public string[] Categories { get; private set; }
    }
}
